// The host's part of the game: loads the first scene, then reads the player's input as commands on standard
// input and prints what the screen shows.
using System;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Drives the game one text command at a time: Main reads lines until quit is set, Run turns each
/// line into input state and then runs a frame, and Show builds a text picture from the objects
/// found at that moment.
/// </summary>
public static class Game
{
    /// <summary>
    /// Set by the Application.quitting handler; Main's read loop, the wait loop and the frame at
    /// the end of Run all check it, so no frame runs after a quit. Start clears it again.
    /// </summary>
    static bool quit;

    /// <summary>
    /// Runs before Main first touches Game, so every scene builder is registered before the first
    /// LoadScene.
    /// </summary>
    static Game()
    {
        Scenes.Register();
        Application.quitting += () => quit = true;
    }

    public static void Main(string[] args)
    {
        Start(args.Length > 0 ? args[0] : "MainMenu");
        string line;
        while (!quit && (line = Console.ReadLine()) != null) Run(line);
    }

    /// <summary>A fresh start of the game in the named scene.</summary>
    public static void Start(string scene)
    {
        Engine.Reset();
        quit = false;
        SceneManager.LoadScene(scene);
        // The load happens at the end of the first frame; the second one starts the scene.
        Engine.Frame();
        Engine.Frame();
    }

    public static bool Quit => quit;

    // Every input command is followed by one frame, so the scripts see it.
    public static void Run(string line)
    {
        // Splits into at most two parts, so the rest keeps its spaces: "type 555 1234" gives
        // "type" and "555 1234". A blank line gives one empty word and falls to the empty case.
        string[] words = line.Trim().Split(' ', 2);
        string rest = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "wait":
                // Seconds become frames at 60 a second, rounded: "wait 0.5" runs 30 frames, "wait
                // 0.01" runs one. A quit stops the loop early, and no extra frame follows.
                for (int i = (int)Math.Round(Scenes.Number(rest) * 60); i > 0 && !quit; i--) Engine.Frame();
                return;
            case "mouse":
                var xy = rest.Split(' ');
                Input.mousePosition = new Vector3(Scenes.Number(xy[0]), Scenes.Number(xy[1]), 0);
                break;
            case "down":
            case "up":
                Input.SetMouseButton(words[0] == "down");
                break;
            case "click":
                // Each half runs its own frame, so the press is seen in one frame and the release
                // in the next; returning skips a third frame.
                Run("down");
                Run("up");
                return;
            case "key":
                // Names match KeyCode ignoring case ("key f3" works); an unknown name throws. The
                // key is held through exactly one frame, then released before the closing frame.
                var key = Enum.Parse<KeyCode>(rest, true);
                Input.SetKey(key, true);
                Engine.Frame();
                Input.SetKey(key, false);
                break;
            case "scroll":
                // Lasts one frame: the engine clears the scroll delta at the end of the frame that
                // follows.
                Input.mouseScrollDelta = new Vector2(0, Scenes.Number(rest));
                break;
            case "ui":
                Press(rest.Split(' ', 2));
                break;
            case "type":
                // Only a scene that set typing reacts; elsewhere the characters are dropped. No
                // frame runs between characters.
                foreach (char c in rest) Scenes.typing?.Invoke(c);
                break;
            case "seed":
                // Returns without a frame, so the new seed is in place before any later command
                // draws a number.
                UnityEngine.Random.InitState(int.Parse(rest));
                return;
            case "show":
                Console.Write(Show());
                return;
            case "":
                return;
            default:
                Console.WriteLine($"Unknown command \"{words[0]}\"");
                return;
        }
        if (!quit) Engine.Frame();
    }

    /// <summary>
    /// The first word names a control and the rest is its value: "ui MainVolume 0.5" passes "0.5".
    /// A control whose object or any parent is inactive is refused with a message.
    /// </summary>
    static void Press(string[] words)
    {
        if (!Scenes.controls.TryGetValue(words[0], out var control))
            Console.WriteLine($"No control \"{words[0]}\" here");
        else if (!control.control.activeInHierarchy)
            Console.WriteLine($"\"{words[0]}\" isn't shown");
        else
            control.use(words.Length > 1 ? words[1] : "");
    }

    /// <summary>What a player would see, in one compact block.</summary>
    public static string Show()
    {
        // Time comes from the frame count: right after Start two frames have run, so this reads
        // "MainMenu at 0.03 s".
        var screen = new StringBuilder($"{SceneManager.GetActiveScene().name} at {Time.time:0.00} s\n");
        foreach (var text in Object.FindObjectsOfType<TextMeshProUGUI>())
        {
            Transform parent = text.transform.parent;
            // The parent's name is added only when the text sits two levels down, so
            // Shop/Item0/Name prints as "Item0/Name" and HUD/RoundText as "RoundText". Line breaks
            // are escaped to keep each text on one line.
            screen.Append($"  {(parent?.parent != null ? parent.name + "/" : "")}{text.name}: \"{text.text.Replace("\n", "\\n")}\"\n");
        }
        Line(screen, "Buttons", Scenes.controls.Where(c => c.Value.control.activeInHierarchy).Select(c => $"[{c.Key}]"));
        Line(screen, "Dropdowns", Object.FindObjectsOfType<TMP_Dropdown>().Select(d => $"{d.name}={d.value}"));
        var grid = GameObject.Find("HeartGrid");
        if (grid != null)
            Line(screen, "Hearts", Enumerable.Range(0, grid.transform.childCount).Select(grid.transform.GetChild)
                .Where(s => s.gameObject.activeSelf).Select(s => s.GetChild(0).gameObject.activeSelf ? "[#]" : "[ ]"));
        Line(screen, "Sprites", Object.FindObjectsOfType<SpriteRenderer>().Where(s => s.sprite != null)
            .Select(s => (s.sprite.name, p: Camera.main.WorldToScreenPoint(s.transform.position)))
            .Where(s => s.p.x >= 0 && s.p.x <= Screen.width && s.p.y >= 0 && s.p.y <= Screen.height).Select(s => $"{s.name} {s.p.x:0},{s.p.y:0}"));
        Line(screen, "Health bars", Object.FindObjectsOfType<Image>().Where(i => i.name == "HealthBar").Select(i => i.fillAmount.ToString("0.00")));
        screen.Append($"  Cursor: {(Cursor.visible ? "shown" : "hidden")}\n");
        Line(screen, "Playing", Object.FindObjectsOfType<AudioSource>().Where(a => a.isPlaying).Select(a => a.clip.name));
        Line(screen, "Mixer", new[] { "MainVolume", "MusicVolume", "WeaponsVolume" }
            .Select(n => Scenes.mixer.GetFloat(n, out float v) ? $"{n}={v}" : null).Where(n => n != null));
        return screen.ToString();
    }

    /// <summary>
    /// A label whose items join to nothing prints no line at all, so empty sections vanish from the
    /// block.
    /// </summary>
    static void Line(StringBuilder screen, string label, System.Collections.Generic.IEnumerable<string> items)
    {
        string joined = string.Join(" ", items);
        if (joined != "") screen.Append($"  {label}: {joined}\n");
    }
}
