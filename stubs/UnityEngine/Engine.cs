// Stand-in for the Unity engine, written from the game's own calls: the frame loop, Instantiate, Invoke,
// coroutines, Time, Input, Random and the console forms of Debug, Screen, Cursor and Application.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>The host's handle on the engine: Frame runs one frame of 1/60 s, Reset clears everything.</summary>
    public static class Engine
    {
        internal class Call
        {
            public readonly MonoBehaviour target;
            public readonly string method;
            public readonly double due;
            public Call(MonoBehaviour target, string method, double due) { this.target = target; this.method = method; this.due = due; }
        }

        internal const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> doomed = new List<GameObject>();
        internal static readonly List<Call> invokes = new List<Call>();
        static readonly List<(MonoBehaviour owner, IEnumerator routine, double wake)> routines = new List<(MonoBehaviour, IEnumerator, double)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static bool loading;
        internal static double now;
        static int frame, steps;

        public static void Frame()
        {
            frame++;
            now = frame / 60.0;
            Input.NextFrame();
            // A script that a Start creates starts in the same frame.
            for (bool more = true; more;)
            {
                more = false;
                foreach (var b in Running(false)) { more = true; b.started = true; Send(b, "Start"); }
            }
            // Physics steps every 0.02 s: step n is due once frame / 60 >= n * 0.02.
            while ((steps + 1) * 6 <= frame * 5) { steps++; Physics2D.Step(); }
            foreach (var b in Running(true)) Send(b, "Update");
            foreach (var call in invokes.Where(c => c.due <= now).OrderBy(c => c.due).ToList())
                if (invokes.Remove(call)) Send(call.target, call.method);
            foreach (var r in routines.Where(r => r.wake <= now).ToList()) { routines.Remove(r); Resume(r.owner, r.routine); }
            foreach (var g in doomed.ToList()) Kill(g);
            doomed.Clear();
            Input.mouseScrollDelta = default;
            SceneManager.LoadPending();
        }

        public static void Reset()
        {
            foreach (var g in objects.ToList()) Kill(g);
            doomed.Clear();
            frame = steps = 0;
            now = 0;
            Input.Reset();
            Physics2D.Reset();
            Cursor.visible = true;
        }

        // The scripts that run now, checked again as each is reached: an earlier one may have turned it off.
        internal static IEnumerable<MonoBehaviour> Running(bool started) => objects.SelectMany(g => g.components).OfType<MonoBehaviour>()
            .Where(b => b.awoken && b.started == started).ToList().Where(b => b.enabled && b.gameObject.activeInHierarchy);

        internal static void Send(MonoBehaviour target, string message, params object[] args)
        {
            if (!methods.TryGetValue((target.GetType(), message), out var method))
                methods[(target.GetType(), message)] = method = target.GetType().GetMethod(message, Fields);
            if (method == null || target.destroyed) return;
            try { method.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            try { if (!routine.MoveNext()) return; }
            catch (Exception e) { Debug.LogException(e); return; }
            // yield return null waits for the next frame.
            float wait = routine.Current is WaitForSeconds w ? w.seconds : 0;
            routines.Add((owner, routine, now + Math.Max(wait, 1e-6)));
        }

        internal static IEnumerable<GameObject> Tree(GameObject g) =>
            new[] { g }.Concat(g.transform.children.SelectMany(c => Tree(c.gameObject)));

        internal static void Awake(IEnumerable<GameObject> list)
        {
            foreach (var g in list.ToList())
                foreach (var b in g.components.OfType<MonoBehaviour>().ToList())
                    if (!b.awoken && g.activeInHierarchy) { b.awoken = true; Send(b, "Awake"); }
        }

        internal static void Build(Action build)
        {
            loading = true;
            try { build(); }
            finally { loading = false; }
            Awake(objects);
        }

        internal static void Kill(GameObject g)
        {
            foreach (var o in Tree(g).ToList())
            {
                foreach (var b in o.components.OfType<MonoBehaviour>().Where(b => b.awoken).ToList()) Send(b, "OnDestroy");
                o.destroyed = true;
                o.components.ForEach(c => c.destroyed = true);
                objects.Remove(o);
            }
            g.transform.parent?.children.Remove(g.transform);
            invokes.RemoveAll(c => c.target.destroyed);
            routines.RemoveAll(r => r.owner.destroyed);
        }

        internal static bool Serialized(FieldInfo f) => f.IsPublic || f.IsDefined(typeof(SerializeField));

        // A deep copy: children, components and their serialized fields; references inside the copied tree point into the copy.
        internal static GameObject Copy(GameObject original, Vector3? position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            GameObject root = Clone(original, null, map);
            root.name = original.name + "(Clone)";
            if (position.HasValue) { root.transform.position = position.Value; root.transform.rotation = rotation; }
            foreach (var pair in map)
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            Awake(Tree(root));
            return root;
        }

        static GameObject Clone(GameObject g, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(g.name);
            copy.Copy(g);
            copy.transform.SetParent(parent);
            copy.transform.localPosition = g.transform.localPosition;
            copy.transform.localScale = g.transform.localScale;
            copy.transform.rotation = g.transform.rotation;
            map[g] = copy;
            foreach (var c in g.components.Where(c => !(c is Transform)))
                map[c] = copy.AddComponent(c.GetType(), false);
            foreach (var child in g.transform.children)
                Clone(child.gameObject, copy.transform, map);
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(Fields | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && (Serialized(f) || t.Assembly == typeof(Engine).Assembly))
                        f.SetValue(to, Remap(f.GetValue(from), map));
            if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o && map.TryGetValue(o, out var copy)) return copy;
            if (!(value is Object[] array)) return value;
            var copies = (Object[])array.Clone();
            for (int i = 0; i < copies.Length; i++) copies[i] = (Object)Remap(copies[i], map);
            return copies;
        }
    }

    public static class Time
    {
        /// <summary>
        /// A fixed 1/60 s in this stub, matching its one-sixtieth-second frames; in Unity deltaTime
        /// follows the real length of the last frame.
        /// </summary>
        public static float deltaTime => 1f / 60;
        public static float fixedDeltaTime => 0.02f;
        public static float time => (float)Engine.now;
    }

    public enum KeyCode { None, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, R, F3 }

    public static class Input
    {
        public static Vector3 mousePosition;
        public static Vector2 mouseScrollDelta;
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), last = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        static bool buttonHeld, button, buttonUp;

        // The host's side: what the player holds. GetKeyDown and GetMouseButtonUp see a change in the frame after it.
        public static void SetKey(KeyCode key, bool pressed) { if (pressed) held.Add(key); else held.Remove(key); }
        public static void SetMouseButton(bool pressed) => buttonHeld = pressed;

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyDown(string name) => down.Contains(Enum.Parse<KeyCode>(name, true));
        /// <summary>
        /// Only button 0 is tracked in this stub and any other button reads false, unlike Unity,
        /// which reports the right and middle buttons as well.
        /// </summary>
        public static bool GetMouseButton(int b) => b == 0 && button;
        public static bool GetMouseButtonUp(int b) => b == 0 && buttonUp;

        internal static void NextFrame()
        {
            down.Clear();
            down.UnionWith(held.Except(last));
            last.Clear();
            last.UnionWith(held);
            buttonUp = button && !buttonHeld;
            button = buttonHeld;
        }

        internal static void Reset()
        {
            held.Clear();
            NextFrame();
            NextFrame();
            mousePosition = default;
            mouseScrollDelta = default;
        }
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static void InitState(int seed) => random = new System.Random(seed);
        // Both ends can come up.
        public static float Range(float min, float max) => min + (max - min) * (random.Next(0x1000001) / (float)0x1000000);
        // The upper end is left out.
        public static int Range(int min, int max) => max <= min ? min : random.Next(min, max);
    }

    public static class Mathf
    {
        public static float Exp(float power) => (float)Math.Exp(power);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogException(Exception exception) => Console.WriteLine(exception);
    }

    public static class Application
    {
        public static event Action quitting;
        /// <summary>
        /// In this stub Quit only raises quitting and the process keeps running until Game's loop
        /// sees the flag, unlike a Unity player, which shuts down.
        /// </summary>
        public static void Quit() => quitting?.Invoke();
    }

    public static class Cursor
    {
        public static bool visible = true;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080 in this stub, where Unity reports the real window size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        /// <summary>
        /// This stub takes the first camera tagged MainCamera whether or not it is enabled; Unity's
        /// Camera.main considers only enabled cameras.
        /// </summary>
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));
        float unit => orthographicSize * 2 / Screen.height;

        /// <summary>
        /// Works here only as an unrotated orthographic camera and passes z straight through, where
        /// Unity treats the screen z as distance from the camera.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p) => new Vector3(
            transform.position.x + (p.x - Screen.width / 2f) * unit, transform.position.y + (p.y - Screen.height / 2f) * unit, p.z);

        public Vector3 WorldToScreenPoint(Vector3 p) => new Vector3(
            (p.x - transform.position.x) / unit + Screen.width / 2f, (p.y - transform.position.y) / unit + Screen.height / 2f, p.z);
    }
}
