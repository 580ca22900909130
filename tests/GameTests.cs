/*
 * Runs the game end to end through a text-command driver. Each test starts a scene with Game.Start
 * and feeds commands such as "ui", "wait", "mouse", "click", "key" and "type" through Game.Run. It
 * then checks the objects, texts, stats and the Game.Show readout that result. The helpers find
 * components by type search, read named UI texts, aim the mouse at an object through the main
 * camera, and poll in 0.1-second waits until a condition holds. The tests share static engine
 * state, so parallel runs are turned off for the assembly, and every test begins from Game.Start.
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each job from a fresh start of its scene, driven through the example's own commands.
public class GameTests
{
    static StatManager Stats => Object.FindObjectOfType<StatManager>();
    static string Text(string name) => GameObject.Find(name).GetComponent<TextMeshProUGUI>().text;
    static bool Shown(string name) => GameObject.Find(name) != null;
    static Fish[] Fishes => Object.FindObjectsOfType<Fish>();

    // From the menu into the first wave; weights, when given, replace the spawner's table weights before the wave starts.
    static void Play(params int[] weights)
    {
        Game.Start("MainMenu");
        Game.Run("seed 7");
        Game.Run("ui Play");
        if (weights.Length > 0) Object.FindObjectOfType<FishSpawner>().weight1 = weights;
        Game.Run("wait 0.1");
    }

    /// <summary>
    /// This gives up to seconds times ten steps of 0.1 s and stops early once done holds; the
    /// default of 60 allows 600 steps. The final assert turns a timeout into a failed test.
    /// </summary>
    static void WaitUntil(Func<bool> done, float seconds = 60)
    {
        for (int i = 0; i < seconds * 10 && !done(); i++) Game.Run("wait 0.1");
        Assert.True(done());
    }

    /// <summary>
    /// The main camera turns the world position into screen coordinates, which are sent as a mouse
    /// command.
    /// </summary>
    static void Aim(Component target)
    {
        Vector3 p = Camera.main.WorldToScreenPoint(target.transform.position);
        // Invariant formatting keeps a dot as the decimal sign under any culture, so the command
        // can be parsed.
        Game.Run(FormattableString.Invariant($"mouse {p.x} {p.y}"));
    }

    static Fish FishOnScreen()
    {
        // A fish counts as on screen while its x lies within 6 units of the centre.
        WaitUntil(() => Fishes.Any(f => Math.Abs(f.transform.position.x) < 6));
        return Fishes.First(f => Math.Abs(f.transform.position.x) < 6);
    }

    static void Kill(Fish fish)
    {
        // The helper aims again before every click, because the fish keeps moving. The loop ends
        // when the fish compares equal to null, which is how a destroyed object compares.
        while (fish != null) { Aim(fish); Game.Run("click"); Game.Run("wait 0.3"); }
    }

    static string Log(Action act)
    {
        var old = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        // The original output is restored in finally, even when the action throws.
        try { act(); } finally { Console.SetOut(old); }
        return log.ToString();
    }

    [Fact]
    public void MainMenuPlaysMusicSwitchesCanvasSetsVolumeAndStartsTheGame()
    {
        Game.Start("MainMenu");
        Assert.Contains("Playing: MenuMusic1", Game.Show());
        // Fish already appear behind the menu, within 3 seconds.
        WaitUntil(() => Fishes.Length > 0, 3);
        Game.Run("ui Options");
        Assert.True(Shown("OptionsCanvas") && !Shown("MainCanvas"));
        Game.Run("ui WeaponsVolume -20");
        Assert.True(Scenes.mixer.GetFloat("WeaponsVolume", out float volume) && volume == -20);
        var shot = Object.FindObjectOfType<AudioManager>().weapons.Single().source.outputAudioMixerGroup;
        Assert.True(shot.name == "Weapons" && shot.audioMixer == Scenes.mixer);
        Game.Run("ui Back");
        Assert.True(Shown("MainCanvas") && !Shown("OptionsCanvas"));
        Game.Run("ui Play");
        Assert.Equal("SampleScene", SceneManager.GetActiveScene().name);
        Assert.DoesNotContain("MenuMusic1", Game.Show());
        Game.Start("MainMenu");
        Game.Run("ui Quit");
        Assert.True(Game.Quit);
    }

    [Fact]
    public void UnknownSoundNameIsLogged()
    {
        Game.Start("MainMenu");
        Assert.Contains("Track name \"Nope\" does not exist", Log(() => Object.FindObjectOfType<AudioManager>().PlaySound("Nope")));
    }

    [Fact]
    public void WaveShowsSpawnsEndsAndOpensTheShop()
    {
        Play(0, 0, 1);
        Assert.Equal("Wave 1", Text("RoundText"));
        // After 2.5 s the wave banner has cleared.
        Game.Run("wait 2.5");
        Assert.Equal("", Text("RoundText"));
        WaitUntil(() => Fishes.Length > 0);
        WaitUntil(() => Text("RoundText") == "Wave 1 Complete");
        Assert.Empty(Fishes);
        // About 3 s after the wave ends, the shop replaces the HUD and the cursor is shown.
        Game.Run("wait 3.1");
        Assert.True(Shown("Shop") && !Shown("HUD") && Cursor.visible);
    }

    [Fact]
    public void ShotFishBleedsShowsHealthBarAndDropsWhenKilled()
    {
        Play(0, 1, 0);
        Fish fish = FishOnScreen();
        Aim(fish);
        Game.Run("click");
        Assert.Equal("5/6", Text("AmmoTextHUD"));
        Assert.True(fish.health < fish.maxHealth && fish.healthBarInstance != null);
        Assert.NotNull(Object.FindObjectOfType<Destroy>());
        // The Destroy component that is present right after the hit is gone 0.6 s later.
        Game.Run("wait 0.6");
        Assert.Null(Object.FindObjectOfType<Destroy>());
        // The bar fill must match the health ratio to two decimal places.
        Assert.Equal(fish.health / fish.maxHealth, fish.healthBarFill.GetComponent<UnityEngine.UI.Image>().fillAmount, 2);
        Kill(fish);
        Assert.Equal(30, Stats.score);
        int drops = Object.FindObjectsOfType<Drops>().Length;
        Assert.InRange(drops, 1, 4);
        // The drops left when the wave ends fly to their counter by themselves.
        Game.Run("mouse 0 1080");
        WaitUntil(() => Text("RoundText") == "Wave 1 Complete");
        Game.Run("wait 2.5");
        Assert.Equal(drops, Stats.coinCount);
    }

    [Fact]
    public void EscapedFishCostsAHeartButAHeartFishDoesNot()
    {
        // With only the third table entry weighted, the fish that escapes leaves all three hearts.
        Play(0, 0, 1);
        WaitUntil(() => Fishes.Length > 0);
        WaitUntil(() => Fishes.Length == 0);
        Assert.Equal(3, Stats.healthCount);
        // Calling Play again starts from the menu, so hearts are full before the first table
        // entry's fish escapes.
        Play(1, 0, 0);
        WaitUntil(() => Fishes.Length > 0);
        WaitUntil(() => Stats.healthCount == 2);
        Assert.Contains("Hearts: [#] [#] [ ]", Game.Show());
    }

    [Fact]
    public void EmptyClipReloadsByItselfAndRReloads()
    {
        Play();
        // Six shots 0.3 s apart empty the six-round clip.
        for (int i = 0; i < 6; i++) { Game.Run("click"); Game.Run("wait 0.3"); }
        Assert.Equal("0/6", Text("AmmoTextHUD"));
        Game.Run("wait 1.5");
        Assert.Equal("6/6", Text("AmmoTextHUD"));
        Game.Run("click");
        Game.Run("key R");
        // Right after R the count still reads 5/6, because the refill comes when the reload time
        // has passed.
        Assert.Equal("5/6", Text("AmmoTextHUD"));
        Game.Run("wait 1.5");
        Assert.Equal("6/6", Text("AmmoTextHUD"));
    }

    [Fact]
    public void PickupsUnderTheMouseAreCollectedAndHeartsStayAtTheMaximum()
    {
        Play(1, 0, 0);
        Kill(FishOnScreen());
        int coins = Object.FindObjectsOfType<Drops>().Length;
        Game.Run("wait 1");
        // Each drop is collected by hovering over it for one 0.1-second step, one drop at a time,
        // until none are left.
        while (Object.FindObjectsOfType<Drops>().Length > 0) { Aim(Object.FindObjectOfType<Drops>()); Game.Run("wait 0.1"); }
        Assert.Equal(coins.ToString(), Stats.coinTextHUD.text);
        Assert.Equal(coins.ToString(), Stats.coinTextShop.text);

        // A heart flies home by itself and gives a heart back, but never above the maximum.
        Play(0, 0, 1);
        // One heart is taken first, so the first heart fish has something to give back. The second
        // kill then shows the count staying at 3.
        Stats.ChangeHealth(-1);
        Game.Run("mouse 0 1080");
        for (int i = 0; i < 2; i++)
        {
            Kill(FishOnScreen());
            Game.Run("mouse 0 1080");
            Game.Run("wait 3");
            Assert.Equal(3, Stats.healthCount);
        }
    }

    [Fact]
    public void ShopSellsWhatIsPaidForAndRefusesWithoutCoins()
    {
        Play(0, 0, 1);
        WaitUntil(() => Shown("Shop"));
        var shop = Object.FindObjectOfType<ShopManager>();
        Assert.Contains(shop.speech.text, shop.thingsToSayBefore);
        var items = shop.buttons.Select(b => b.GetComponent<ShopItemDisplay>()).ToArray();
        Assert.Equal(3, items.Select(i => i.effect).Distinct().Count());
        Game.Run("ui Item0");
        // With no coins, buying the first item is refused.
        Assert.Equal("Ehh.. Sorry you can't afford that", shop.speech.text);
        Stats.ChangeCoin(100);
        int slot;
        while ((slot = Array.FindIndex(items, i => i.effect == "maxAmmo")) < 0) Game.Run("ui Item0");
        int coins = Stats.coinCount, cost = items[slot].fullCost;
        Game.Run("ui Item" + slot);
        Assert.Equal(coins - cost, Stats.coinCount);
        Assert.Contains(shop.speech.text, shop.thingsToSayAfter);
        Game.Run("ui Continue");
        Assert.Equal("Wave 2", Text("RoundText"));
        // The maxAmmo purchase raises the clip from six to eight rounds.
        Assert.Equal("8/8", Text("AmmoTextHUD"));
    }

    [Fact]
    public void GameOverShowsScoreAndGoesBackToTheMenu()
    {
        Play(1, 0, 0);
        // With only the first table entry weighted, escaping fish drain all three hearts before
        // any are shot, so the score stays 0.
        WaitUntil(() => Stats.healthCount == 0);
        Assert.Equal("Score: 0", Text("ScoreText"));
        Assert.True(!Shown("Gun") && !Shown("HUD") && Cursor.visible);
        Game.Run("ui MainMenu");
        Game.Run("wait 0.1");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        // Going back to the menu must leave exactly one AudioManager, not a second copy next to
        // the kept one.
        Assert.Single(Object.FindObjectsOfType<AudioManager>());
        Assert.Contains("Playing: MenuMusic1", Game.Show());
    }

    [Fact]
    public void F3TogglesTheDebugMenuWithTheFrameRate()
    {
        Play();
        Game.Run("key F3");
        // Either 59 or 60 is accepted as the frame rate readout.
        Assert.Matches("^FPS: (59|60)$", Text("FPS"));
        Game.Run("key F3");
        Assert.False(Shown("DebugMenu"));
    }

    [Fact]
    public void DropdownSampleShowsBothChoicesOrAsksForOne()
    {
        Game.Start("Samples");
        Game.Run("ui Submit");
        // Submitting before both dropdowns are set gives the error text.
        Assert.Equal("Error: Please make a selection", Text("Result"));
        Game.Run("ui Dropdown 2");
        Game.Run("ui DropdownWithPlaceholder 1");
        Game.Run("ui Submit");
        Assert.Equal("Selected values:\n2 - 1", Text("Result"));
    }

    [Fact]
    public void PhoneNumberIsLaidOutAndLettersAreRefused()
    {
        Game.Start("Samples");
        Game.Run("type 5551234567");
        // Ten digits are laid out as "(555) 123-4567", and a letter typed afterwards leaves the
        // text unchanged.
        Assert.Equal("(555) 123-4567", Text("PhoneNumber"));
        Game.Run("type a");
        Assert.Equal("(555) 123-4567", Text("PhoneNumber"));
    }
}
