// The host's part of the game: the scenes MainMenu, SampleScene and Samples laid out in code, as the engine's
// scene files would hold them, with blank placeholder art and inspector values of this example's choosing.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds each scene from code: Register gives SceneManager one builder per scene name, and every
/// builder makes objects with Make, fills their fields through Add and Set, and lists the player's
/// controls for Game.Press.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Register turns off collisions between the gun's layer and each of the other three.
    /// </summary>
    public const int GunLayer = 8, PickupLayer = 9, DropLayer = 10, DeleterLayer = 11;
    /// <summary>
    /// Handed to FishSpawner as weight1 beside the three-entry table1, one number per fish in the
    /// order Fishes lists them: SmallFish, BigFish, HeartFish.
    /// </summary>
    static readonly int[] weights = { 6, 3, 1 };

    /// <summary>The buttons, sliders and dropdowns of the loaded scene, by name.</summary>
    public static readonly Dictionary<string, (GameObject control, Action<string> use)> controls = new Dictionary<string, (GameObject, Action<string>)>();
    /// <summary>
    /// Only Samples sets this; every other build leaves it null after the clear in Register.
    /// </summary>
    public static Action<char> typing;
    /// <summary>
    /// Made once in Register and kept across scene loads; MenuManager and all three mixer groups
    /// point at this one object.
    /// </summary>
    public static AudioMixer mixer;

    /// <summary>
    /// Must run before any scene loads. The wrapper clears the previous scene's controls and typing
    /// handler before building, so nothing from an earlier load survives into the new one.
    /// </summary>
    public static void Register()
    {
        Physics2D.IgnoreLayerCollision(GunLayer, PickupLayer);
        Physics2D.IgnoreLayerCollision(GunLayer, DropLayer);
        Physics2D.IgnoreLayerCollision(GunLayer, DeleterLayer);
        mixer = new AudioMixer { name = "MainMixer" };
        foreach (var (name, build) in new (string, Action)[] { ("MainMenu", MainMenu), ("SampleScene", SampleScene), ("Samples", Samples) })
            SceneManager.Register(name, () => { controls.Clear(); typing = null; build(); });
    }

    static void MainMenu()
    {
        Camera();
        // The Prefabs root is made inactive, and the engine wakes scripts only on active objects,
        // so the templates under it stay asleep and only their copies run.
        Transform prefabs = Make("Prefabs").transform;
        prefabs.gameObject.SetActive(false);
        GameObject main = Make("MainCanvas"), options = Make("OptionsCanvas");
        // The options canvas starts hidden; the Options and Back controls switch between the two.
        options.SetActive(false);
        var menu = Add<MenuManager>(Make("Manager"), ("canvasses", new[] { main, options }), ("mainVolumeMixer", mixer));
        Add<AudioManager>(Make("AudioManager"), ("mainGroup", Group("Master")), ("musicGroup", Group("Music")), ("weaponsGroup", Group("Weapons")),
            ("sounds", new[] { Sound("MenuMusic1", "Music", 90, true), Sound("PistolShoot", "Weapon", 0.3f, false) }));
        Add<FishSpawner>(Make("Spawner"), ("menu", true), ("table1", Fishes(prefabs, null, null)), ("weight1", weights));
        Deleters();
        Control(Make("Play", main.transform), _ => menu.PlayButton());
        Control(Make("Options", main.transform), _ => menu.SwitchMenu(options));
        Control(Make("Quit", main.transform), _ => menu.QuitButton());
        Control(Make("Back", options.transform), _ => menu.SwitchMenu(main));
        // The value after the name is read with Number, so "ui MainVolume 0.5" works and a missing
        // value throws.
        Control(Make("MainVolume", options.transform), v => menu.UpdateMainVolume(Number(v)));
        Control(Make("MusicVolume", options.transform), v => menu.UpdateMusicVolume(Number(v)));
        Control(Make("WeaponsVolume", options.transform), v => menu.UpdateWeaponsVolume(Number(v)));
    }

    static void SampleScene()
    {
        Camera();
        Transform prefabs = Make("Prefabs").transform;
        prefabs.gameObject.SetActive(false);
        GameObject hud = Make("HUD"), shop = Make("Shop"), gameOver = Make("GameOverMenu"), debug = Make("DebugMenu");
        Text("RoundText", hud);
        Text("AmmoTextHUD", hud);
        // The HUD sits at the origin, so the coin counter is at world (-8, 4.5) and the heart grid
        // at (-8, 3.7); those positions, read here, become the points coins and hearts move
        // toward.
        var coinHUD = Text("CoinTextHUD", hud, "0", -8, 4.5f);
        GameObject heartGrid = Make("HeartGrid", hud.transform, -8, 3.7f);
        Make("HealthBars", hud.transform);
        GameObject coin = Drop("Coin", prefabs, coinHUD.transform.position), heart = Drop("Heart", prefabs, heartGrid.transform.position);

        var coinShop = Text("CoinTextShop", shop, "0", -8, 4.5f);
        // Three buttons named Item0 to Item2, each with an image and Name, Description and Cost
        // texts.
        var items = Enumerable.Range(0, 3).Select(i => ShopItem("Item" + i, shop)).ToArray();
        var shopManager = Add<ShopManager>(shop, ("speech", Text("Speech", shop)), ("buttons", items),
            ("thingsToSayBefore", new[] { "Welcome back, diver!", "Fresh upgrades, just in.", "Rough waters out there?" }),
            ("thingsToSayAfter", new[] { "Pleasure doing business.", "Good choice!", "Spend it well." }));
        Text("ScoreText", gameOver);
        gameOver.SetActive(false);
        Add<DebugMenu>(debug, ("FPS", Text("FPS", debug)));
        debug.SetActive(false);

        // An empty heart slot with one child, matching what Show reads: the child's active state
        // marks a full or empty heart.
        GameObject slot = Make("HeartSlot", prefabs);
        Add<Animator>(Make("Heart", slot.transform));
        GameObject bar = Make("HealthBarBase", prefabs);
        Add<Image>(Make("HealthBar", bar.transform));
        GameObject blood = Make("Blood", prefabs);
        Add<SpriteRenderer>(blood, ("sprite", Art("Blood")));
        Add<Destroy>(blood, ("waitTime", 0.5f));
        // Fields are matched by exact name, so "HealthBar", "Shop", "HUD" and the rest must be
        // spelt as StatManager's fields are, capitals included.
        var stats = Add<StatManager>(Make("Manager"), ("roundLength", 15), ("emptyHeart", slot), ("HealthBar", bar), ("bloodParticles", blood),
            ("coinTextHUD", coinHUD), ("coinTextShop", coinShop), ("coinAnimatorHUD", Add<Animator>(coinHUD.gameObject)),
            ("coinAnimatorShop", Add<Animator>(coinShop.gameObject)), ("Shop", shop), ("HUD", hud), ("GameOverMenu", gameOver), ("DebugMenu", debug));
        // Here the small and big fish carry coins and the heart fish carries hearts; the menu's
        // fish carry no drop.
        Add<FishSpawner>(Make("Spawner"), ("table1", Fishes(prefabs, coin, heart)), ("weight1", weights));
        Deleters();

        // CrossHair and Pickup are children of Gun; the gun's own collider sits on GunLayer and
        // the pickup circle, radius 0.3, on PickupLayer.
        GameObject gun = Make("Gun"), crossHair = Make("CrossHair", gun.transform), pickup = Make("Pickup", gun.transform);
        gun.layer = GunLayer;
        pickup.layer = PickupLayer;
        Add<CircleCollider2D>(gun);
        Add<SpriteRenderer>(crossHair);
        Add<CircleCollider2D>(pickup, ("radius", 0.3f));
        Add<GunSystems>(gun, ("gunList", new[] { Pistol(prefabs) }), ("crossHair", crossHair), ("shopManager", shopManager));

        // x copies i for each button; capturing i itself would give every lambda the value 3 it
        // has after the loop.
        for (int i = 0; i < items.Length; i++) { int x = i; Control(items[i], _ => shopManager.ItemButtonClick(x)); }
        Control(Make("Continue", shop.transform), _ => stats.ExitShopMenu());
        Control(Make("MainMenu", gameOver.transform), _ => stats.MainMenu());
    }

    static void Samples()
    {
        Camera();
        GameObject form = Make("DropdownSample");
        TMP_Dropdown plain = Add<TMP_Dropdown>(Make("Dropdown", form.transform)), placeholder = Add<TMP_Dropdown>(Make("DropdownWithPlaceholder", form.transform));
        placeholder.value = -1;
        var sample = Add<DropdownSample>(form, ("text", Text("Result", form)), ("dropdownWithoutPlaceholder", plain), ("dropdownWithPlaceholder", placeholder));
        // "ui Dropdown 2" sets the value to 2; a value that isn't an integer throws.
        Control(plain.gameObject, v => plain.value = int.Parse(v));
        Control(placeholder.gameObject, v => placeholder.value = int.Parse(v));
        Control(Make("Submit", form.transform), _ => sample.OnButtonClick());

        var field = Text("PhoneNumber", Make("InputField"));
        var validator = ScriptableObject.CreateInstance<TMP_PhoneNumberValidator>();
        // Shared by every typed character and kept between type commands until the scene is built
        // again.
        int caret = 0;
        // As an input field does: each typed character goes through the validator, and a 0 refuses it.
        typing = c =>
        {
            string text = field.text;
            if (validator.Validate(ref text, ref caret, c) != 0) field.text = text;
        };
    }

    /// <summary>
    /// Three templates, made again for each scene under that scene's Prefabs root; the menu passes
    /// null for both drops.
    /// </summary>
    static GameObject[] Fishes(Transform prefabs, GameObject coin, GameObject heart) => new[]
    {
        FishPrefab(prefabs, "SmallFish", 10, 10, 2, coin, new Vector2(1.5f, 2.5f), new Vector2(0.8f, 1f)),
        FishPrefab(prefabs, "BigFish", 30, 30, 4, coin, new Vector2(1f, 1.8f), new Vector2(1.2f, 1.5f)),
        FishPrefab(prefabs, "HeartFish", 10, 20, 1, heart, new Vector2(2.5f, 3.5f), new Vector2(0.7f, 0.9f)),
    };

    /// <summary>
    /// health, xp and drops fill baseMaxHealth, xpValue and maxDropCount; speed and scale are
    /// min-max pairs, such as 1.5 to 2.5 for SmallFish's speed.
    /// </summary>
    static GameObject FishPrefab(Transform prefabs, string type, int health, int xp, int drops, GameObject drop, Vector2 speed, Vector2 scale)
    {
        GameObject fish = Make(type, prefabs);
        Add<SpriteRenderer>(fish, ("sprite", Art(type)));
        Add<BoxCollider2D>(fish, ("size", new Vector2(1, 0.6f)));
        Add<Fish>(fish, ("type", type), ("baseMaxHealth", health), ("xpValue", xp), ("maxDropCount", drops), ("drop", drop),
            ("healthBarHeight", 0.7f), ("minMaxSpeed", speed), ("minMaxScale", scale));
        return fish;
    }

    /// <summary>
    /// The tag serves as both name and tag. The collider starts disabled and the object sits on
    /// DropLayer, which the gun ignores; home is the HUD point handed in by the caller.
    /// </summary>
    static GameObject Drop(string tag, Transform prefabs, Vector2 home)
    {
        GameObject drop = Make(tag, prefabs);
        drop.tag = tag;
        drop.layer = DropLayer;
        Add<SpriteRenderer>(drop, ("sprite", Art(tag)));
        Add<Animator>(drop);
        Add<Rigidbody2D>(drop);
        Add<CircleCollider2D>(drop, ("radius", 0.3f), ("enabled", false));
        Add<Drops>(drop, ("movePosition", home), ("sizePotential", new Vector2(0.8f, 1f)));
        return drop;
    }

    /// <summary>
    /// The sprite sits on a child PistolSprite, and each of the four upgrades names Pistol as its
    /// gun.
    /// </summary>
    static GameObject Pistol(Transform prefabs)
    {
        GameObject pistol = Make("Pistol", prefabs), look = Make("PistolSprite", pistol.transform);
        Add<Animator>(look);
        Add<SpriteRenderer>(look, ("sprite", Art("Pistol")));
        Add<GunInstance>(pistol, ("gunName", "Pistol"), ("baseMaxAmmo", 6), ("baseDamage", 10), ("baseShotDelay", 0.3f), ("baseSpread", 0.5f),
            ("baseReloadSpeed", 1.5f), ("crossHair", Art("CrossHair")), ("distanceFromMouse", new Vector2(0.5f, -0.3f)), ("gunShopItems", new[]
            {
                Upgrade("Bigger Clip", "Two more shots a clip", "maxAmmo", 2, 10),
                Upgrade("Quick Hands", "Reloads faster", "reloadSpeed", 0.8f, 8),
                Upgrade("Hair Trigger", "Shoots faster", "shootSpeed", 0.8f, 8),
                Upgrade("Hollow Points", "Half again the damage", "damage", 1.5f, 12),
            }));
        return pistol;
    }

    /// <summary>
    /// Each upgrade's image is art named after the upgrade itself, such as "Quick Hands".
    /// </summary>
    static ShopItems Upgrade(string name, string description, string effect, float quantity, int cost) => Set(ScriptableObject.CreateInstance<ShopItems>(),
        ("upgradeName", name), ("gunName", "Pistol"), ("description", description), ("effect", effect), ("quantity", quantity), ("baseCost", cost), ("image", Art(name)));

    static GameObject ShopItem(string name, GameObject shop)
    {
        GameObject item = Make(name, shop.transform);
        Add<Image>(Make("UpgradeImage", item.transform));
        foreach (var part in new[] { "Name", "Description", "Cost" }) Text(part, item);
        Add<ShopItemDisplay>(item);
        return item;
    }

    static void Camera()
    {
        GameObject camera = Make("Main Camera");
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);
        // At z -10 with orthographic size 5, one screen pixel is 10/1080 world units and the view
        // spans about ±8.9 by ±5; world (-8, 4.5) shows at screen (96, 1026).
        Add<Camera>(camera, ("orthographicSize", 5f));
    }

    // Beyond both spawn points, so a fish is deleted only once it has crossed.
    static void Deleters()
    {
        // At x ±12 the deleters lie outside the ±8.9 half width this camera shows.
        foreach (float x in new[] { -12f, 12f })
        {
            GameObject deleter = Make("FishDeleter", null, x, 0);
            deleter.tag = "FishDeleter";
            deleter.layer = DeleterLayer;
            // 2 units wide and 20 tall, covering y from -10 to 10, twice the view's height.
            Add<BoxCollider2D>(deleter, ("size", new Vector2(2, 20)));
        }
    }

    static AudioMixerGroup Group(string name) => new AudioMixerGroup { name = name, audioMixer = mixer };

    static Sound Sound(string name, string type, float length, bool loop) =>
        new Sound { name = name, type = type, clip = new AudioClip { name = name, length = length }, volume = 1, pitch = 1, loop = loop };

    static Sprite Art(string name) => new Sprite { name = name };

    /// <summary>
    /// Invariant culture, so "0.5" parses the same whatever the machine's locale; an empty or
    /// malformed value throws FormatException.
    /// </summary>
    public static float Number(string value) => float.Parse(value, CultureInfo.InvariantCulture);

    /// <summary>
    /// A later control with the same name replaces the earlier one.
    /// </summary>
    static void Control(GameObject control, Action<string> use) => controls[control.name] = (control, use);

    /// <summary>
    /// The parent is set before the position, so x and y are local to the parent; with no parent
    /// they are world coordinates.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0)
    {
        var g = new GameObject(name);
        g.transform.SetParent(parent);
        g.transform.localPosition = new Vector3(x, y, 0);
        return g;
    }

    static TextMeshProUGUI Text(string name, GameObject parent, string text = "", float x = 0, float y = 0) =>
        Set(Make(name, parent.transform, x, y).AddComponent<TextMeshProUGUI>(), ("text", text));

    // What the inspector does: sets serialized fields, private ones too.
    static T Add<T>(GameObject g, params (string field, object value)[] values) where T : Component => Set(g.AddComponent<T>(), values);

    /// <summary>
    /// Fields are looked up on T, the static type, so a private field declared only in a base class
    /// is not found. A name with no field makes GetField return null and the call throw; a value of
    /// the wrong type makes SetValue throw ArgumentException.
    /// </summary>
    static T Set<T>(T target, params (string field, object value)[] values)
    {
        foreach (var (field, value) in values)
            typeof(T).GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        return target;
    }
}
