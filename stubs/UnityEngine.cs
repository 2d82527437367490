// Stand-in for the Unity engine (not Unity's code): the object model, the frame loop, coroutines
// and PlayerPrefs, as far as the game's scripts and the Play host call them. No rendering, physics
// engine or sound device: the Play host reports triggers, and sounds are silent.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object o) => base.Equals(o);
        public override int GetHashCode() => base.GetHashCode();

        public static void Destroy(Object o)
        {
            // Only a GameObject is destroyed, and at once; a component passed here is left in
            // place, unlike Unity, which removes components too and destroys at the end of the
            // frame.
            if (o is GameObject g) Engine.Destroy(g);
        }
        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
        // The array is of the asked type, so `as T[]` works as in Unity.
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).Where(type.IsInstanceOfType).ToArray();
            var array = (Object[])Array.CreateInstance(type, found.Length);
            Array.Copy(found, array, found.Length);
            return array;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public void SetActive(bool value)
        {
            if (value == activeSelf) return;
            if (!value && activeInHierarchy) Engine.Disable(this);
            activeSelf = value;
            if (value && activeInHierarchy && !Engine.loading) Engine.Awaken(this);
        }

        /// <summary>
        /// Matches the whole name only; Unity also takes a path with slashes.
        /// </summary>
        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            if (activeInHierarchy && !Engine.loading) Engine.Awaken(this);
            return component;
        }
        // The object itself first, then its active children depth-first.
        public T[] GetComponentsInChildren<T>() => Engine.Tree(this).SelectMany(g => g.components.OfType<T>()).ToArray();
        public void SendMessage(string methodName, object value)
        {
            foreach (var b in components.OfType<MonoBehaviour>().ToArray()) Engine.Call(b, methodName, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        public Vector3 position;
        public Quaternion rotation;
        public Transform parent
        {
            get => parentTransform;
            // Position is a single world field, so reparenting moves nothing. In Unity, setting
            // parent keeps the world position and changes the local one.
            set { parentTransform?.children.Remove(this); parentTransform = value; value?.children.Add(this); }
        }
        public void Rotate(Vector3 eulers) => rotation = Quaternion.Euler(rotation.eulerAngles + eulers);
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        public void StartCoroutine(IEnumerator routine) => Engine.Start(this, routine);
        public void StopAllCoroutines() => Engine.routines.RemoveAll(r => ReferenceEquals(r.owner, this));
        public static void print(object message) => Debug.Log(message);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>
    /// The engine's running part: scenes, frames of 1/60 s, the script messages and coroutines.
    /// </summary>
    public static class Engine
    {
        internal class Routine { public MonoBehaviour owner; public IEnumerator routine; public double at; public int frame; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static bool loading;
        internal static string pending;
        static double now;
        static int frame;
        public static string scene { get; private set; }
        /// <summary>Runs in each physics step, after FixedUpdate: the host reports its triggers there.</summary>
        public static Action physics;

        public static void Register(string sceneName, Action build) => scenes[sceneName] = build;

        public static void Frames(int count)
        {
            for (int n = 0; n < count; n++)
            {
                // Every frame lasts exactly timeScale/60 s and runs Update, then FixedUpdate once.
                // Unity runs FixedUpdate on its own fixed step, before Update, and it can run zero
                // or several times in a frame.
                Time.deltaTime = Time.smoothDeltaTime = Time.timeScale / 60f;
                now += Time.deltaTime;
                Time.time = (float)now;
                frame++;
                foreach (var b in Behaviours())
                {
                    if (!Live(b)) continue;
                    if (!b.started) { b.started = true; Call(b, "Start"); }
                    if (Live(b)) Call(b, "Update");
                }
                foreach (var b in Behaviours()) if (b.started && Live(b)) Call(b, "FixedUpdate");
                physics?.Invoke();
                foreach (var r in routines.ToArray())
                    if (routines.Contains(r) && r.frame < frame && now >= r.at - 1e-6) Resume(r);
                if (pending != null) Load();
            }
        }

        static MonoBehaviour[] Behaviours() => objects.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();
        static bool Live(MonoBehaviour b) => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;

        // The current scene's objects are destroyed, then the builder registered for the name runs.
        static void Load()
        {
            string sceneName = pending;
            pending = null;
            foreach (var g in objects.Where(o => o.transform.parent is null).ToArray()) Destroy(g);
            routines.Clear();
            scene = sceneName;
            loading = true;
            try { scenes[sceneName](); }
            finally { loading = false; }
            foreach (var g in objects.Where(o => o.transform.parent is null && o.activeSelf).ToArray()) Awaken(g);
        }

        internal static IEnumerable<GameObject> Tree(GameObject g, bool inactive = false)
        {
            yield return g;
            foreach (var child in g.transform.children.ToArray())
                if (inactive || child.gameObject.activeSelf)
                    foreach (var o in Tree(child.gameObject, inactive)) yield return o;
        }

        internal static void Awaken(GameObject g)
        {
            foreach (var b in Tree(g).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToArray())
                if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
        }

        // Deactivation stops the coroutines and sends OnDisable.
        internal static void Disable(GameObject g)
        {
            foreach (var b in Tree(g).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToArray())
            {
                routines.RemoveAll(r => ReferenceEquals(r.owner, b));
                if (b.awoken && b.enabled) Call(b, "OnDisable");
            }
        }

        internal static void Destroy(GameObject g)
        {
            if (g.activeInHierarchy) Disable(g);
            foreach (var o in Tree(g, true).ToArray())
            {
                o.destroyed = true;
                o.components.ForEach(c => c.destroyed = true);
                objects.Remove(o);
            }
            g.transform.parent = null;
        }

        internal static void Start(MonoBehaviour owner, IEnumerator routine)
        {
            var r = new Routine { owner = owner, routine = routine };
            routines.Add(r);
            Resume(r);
        }

        // Runs to the next yield; a WaitForSeconds resumes once that much scaled time has passed.
        static void Resume(Routine r)
        {
            r.frame = frame;
            bool more = false;
            try { more = r.routine.MoveNext(); }
            catch (Exception e) { Report(e); }
            if (!more) routines.Remove(r);
            else r.at = now + (r.routine.Current is WaitForSeconds w ? w.seconds : 0);
        }

        // An exception in a script is reported and the frame goes on, as in Unity.
        internal static void Call(MonoBehaviour b, string methodName, params object[] args)
        {
            var method = b.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try { method?.Invoke(b, args); }
            catch (TargetInvocationException e) { Report(e.InnerException); }
        }

        static void Report(Exception e) => Debug.Log(e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n')[0].Trim());
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime, smoothDeltaTime, time;
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
        /// <summary>
        /// NextDouble is below 1, so max is never returned; Unity's float Range can return it.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);
    }

    public static class Mathf
    {
        public static int FloorToInt(float f) => (int)Math.Floor(f);
        public static float Floor(float f) => (float)Math.Floor(f);
        public static float Clamp01(float value) => value < 0 ? 0 : value > 1 ? 1 : value;
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 up => new Vector3(0, 1, 0);
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:0.0}, {1:0.0}, {2:0.0})", x, y, z);
    }

    // Kept as Euler angles: the scripts only set, copy and turn rotations.
    public struct Quaternion
    {
        Vector3 euler;
        public Vector3 eulerAngles => euler;
        public static Quaternion Euler(Vector3 e) => new Quaternion { euler = new Vector3(Angle(e.x), Angle(e.y), Angle(e.z)) };
        static float Angle(float a) => (a % 360 + 360) % 360;
    }

    // Kept in PlayerPrefs.txt in the working directory, so a later run sees what an earlier one saved.
    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.txt";
        static Dictionary<string, object> prefs;

        static Dictionary<string, object> Prefs
        {
            get
            {
                if (prefs != null) return prefs;
                prefs = new Dictionary<string, object>();
                if (File.Exists(FileName))
                    foreach (var p in File.ReadAllLines(FileName).Select(l => l.Split('\t')))
                        prefs[p[1]] = p[0] == "int" ? int.Parse(p[2]) : (object)float.Parse(p[2], CultureInfo.InvariantCulture);
                return prefs;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => Prefs.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Prefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void DeleteAll() { prefs = new Dictionary<string, object>(); Save(); }

        /// <summary>
        /// Every set rewrites the whole file at once; Unity keeps changes in memory until
        /// PlayerPrefs.Save or quit.
        /// </summary>
        static void Set(string key, object value) { Prefs[key] = value; Save(); }
        static void Save() => File.WriteAllLines(FileName, Prefs.Select(p =>
            (p.Value is int ? "int" : "float") + "\t" + p.Key + "\t" + Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    [Flags]
    public enum RigidbodyConstraints { None = 0, FreezeRotation = 112, FreezeAll = 126 }

    public class Rigidbody : Component
    {
        public RigidbodyConstraints constraints;
        public Vector3 velocity;
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    public class AudioClip : Object { }

    // No sound device here: playing is silent.
    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out var v) ? v : 0;
    }

    public class Camera : Behaviour { }

    public class HideInInspector : Attribute { }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }
}
