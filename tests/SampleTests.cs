using TMPro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SampleTests
{
    static T Field<T>(object target, string name, T value)
    {
        target.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
        return value;
    }

    [Fact]
    public void DropdownSampleShowsBothChoicesOrAsksForOne()
    {
        Engine.Reset();
        var sample = new GameObject("DropdownSample").AddComponent<DropdownSample>();
        var text = Field(sample, "text", new GameObject("Text").AddComponent<TextMeshProUGUI>());
        var plain = Field(sample, "dropdownWithoutPlaceholder", new GameObject("Dropdown").AddComponent<TMP_Dropdown>());
        var withPlaceholder = Field(sample, "dropdownWithPlaceholder", new GameObject("Placeholder").AddComponent<TMP_Dropdown>());
        withPlaceholder.value = -1;
        sample.OnButtonClick();
        Assert.Equal("Error: Please make a selection", text.text);
        plain.value = 2;
        withPlaceholder.value = 1;
        sample.OnButtonClick();
        Assert.Equal("Selected values:\n2 - 1", text.text);
    }

    [Fact]
    public void PhoneNumberValidatorLaysOutDigitsAndRefusesLetters()
    {
        var validator = ScriptableObject.CreateInstance<TMP_PhoneNumberValidator>();
        string text = "";
        int caret = 0;
        foreach (char c in "5551234567") Assert.Equal(c, validator.Validate(ref text, ref caret, c));
        Assert.Equal("(555) 123-4567", text);
        Assert.Equal((char)0, validator.Validate(ref text, ref caret, 'a'));
        Assert.Equal("(555) 123-4567", text);
    }
}
