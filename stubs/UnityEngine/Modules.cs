// Stand-in for the Unity engine and TextMeshPro, written from the game's own calls: rendering, animation, sound,
// events, scenes, UI and text. Nothing is drawn and no sound is made; the state is kept for the host to show.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1);
        public int sortingOrder;
    }

    public class Animator : Behaviour
    {
        public string lastTrigger;
        public void SetTrigger(string name) => lastTrigger = name;
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        public bool loop;
        public AudioMixerGroup outputAudioMixerGroup;
        double started = -1;
        // A clip plays for its length, or until stopped when it loops.
        public bool isPlaying => started >= 0 && (loop || Engine.now < started + (clip?.length ?? 0) / pitch);
        public void Play() => started = Engine.now;
        public void Stop() => started = -1;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();
        public bool SetFloat(string name, float value) { values[name] = value; return true; }
        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveListener(UnityAction call) => calls.Remove(call);

        // A listener whose object has been destroyed is skipped.
        public void Invoke()
        {
            foreach (var call in calls.ToList())
                if (!(call.Target is Object o) || o != null) call();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static string pending;
        static Scene active;

        /// <summary>The host's side: the code that lays out the scene of that name.</summary>
        public static void Register(string sceneName, Action build) => builders[sceneName] = build;
        public static void LoadScene(string sceneName) => pending = sceneName;
        public static Scene GetActiveScene() => active;

        internal static void LoadPending()
        {
            if (pending == null) return;
            active.name = pending;
            pending = null;
            foreach (var g in Engine.objects.Where(g => g.transform.parent == null && !g.kept).ToList()) Engine.Kill(g);
            Physics2D.Reset();
            Engine.Build(builders[active.name]);
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        float fill = 1;
        public float fillAmount { get => fill; set => fill = Math.Clamp(value, 0, 1); }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text = "";
    }

    public class TMP_Dropdown : UnityEngine.Behaviour
    {
        public int value;
    }

    public abstract class TMP_InputValidator : UnityEngine.ScriptableObject
    {
        public abstract char Validate(ref string text, ref int pos, char ch);
    }
}
