using UnityEngine;
using TMPro;


/// <summary>
/// Text Mesh Pro Input Validator for a Phone Number pattern
/// </summary>
namespace TMPro
{
    [System.Serializable]
    public class TMP_PhoneNumberValidator : TMP_InputValidator
    {
        /// <summary>
        /// Function to validate the input of the current selected inputfield.
        /// </summary>
        /// <param name="text"> The text in the TMP input field.</param>
        /// <param name="pos">The index to the next insertion point within the string.</param>
        /// <param name="ch">A valid UTF32 character to possibly be assigned to our string.</param>
        public override char Validate(ref string text, ref int pos, char ch)
        {
            Debug.Log("Trying to validate...");
            // Check if the inserted char is a numerical value 0 - 9
            if (ch < 0x30 || ch > 0x39)
            {
                return (char)0; // Rejected value: Return 0.
            }

            int length = text.Length;

            // Every pass overwrites pos, but only the pass with i == length appends. So pos ends
            // at the caret spot for the new length. The layout is (123) 456-7890, 14 characters.
            for (int i = 0; i < length + 1; i++)
            {
                switch (i) // Position
                {
                    case 0:
                        // Empty text gets the opening parenthesis before the first digit.
                        if (i == length)
                            text += "(" + ch;

                        pos = 2;
                        break;
                    case 1:
                        if (i == length)
                            text += ch;

                        pos = 2;
                        break;
                    case 2:
                        if (i == length)
                            text += ch;

                        pos = 3;
                        break;
                    case 3:
                        // "(12" plus '3' gives "(123) " and pos 6.
                        if (i == length)
                            text += ch + ") ";

                        pos = 6;
                        break;
                    case 4:
                        // A length of 4 or 5 means the separator is missing or partial, so it is
                        // completed before the digit.
                        if (i == length)
                            text += ") " + ch;

                        pos = 7;
                        break;
                    case 5:
                        if (i == length)
                            text += " " + ch;

                        pos = 7;
                        break;
                    case 6:
                        if (i == length)
                            text += ch;

                        pos = 7;
                        break;
                    case 7:
                        if (i == length)
                            text += ch;

                        pos = 8;
                        break;
                    case 8:
                        // The dash follows the sixth digit.
                        if (i == length)
                            text += ch + "-";

                        pos = 10;
                        break;
                    case 9:
                        // Adds the dash if it is missing.
                        if (i == length)
                            text += "-" + ch;

                        pos = 11;
                        break;
                    case 10:
                        if (i == length)
                            text += ch;

                        pos = 11;
                        break;
                    case 11:
                        if (i == length)
                            text += ch;

                        pos = 12;
                        break;
                    case 12:
                        if (i == length)
                            text += ch;

                        pos = 13;
                        break;
                    case 13:
                        // Position 13 is the last digit. At 14 characters or more, no case
                        // appends.
                        if (i == length)
                            text += ch;

                        pos = 14;
                        break;
                }
            }

            return ch;
        }
    }
}
