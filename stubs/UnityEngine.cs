// Stand-in for the Unity 4 engine (UnityEngine), which can't run here: only the members that the
// scripts in src/ and the player call, behaving as Unity's do where a job depends on them. Scenes
// are flat (no transform has a parent or children), bodies have unit mass, and nothing is drawn.
// Engine, the player loop run one frame at a time, is this stand-in's own call.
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
        static int lastId;
        int id = ++lastId;
        internal bool destroyed;
        public string name;

        public int GetInstanceID() { return id; }

        internal Object Copy()
        {
            var copy = (Object)MemberwiseClone();
            copy.id = ++lastId;
            return copy;
        }

        public static Object Instantiate(Object original)
        {
            if (!(original is GameObject source))
            {
                var asset = original.Copy();
                asset.name += "(Clone)";
                return asset;
            }
            var clone = new GameObject(source.name + "(Clone)") { activeSelf = source.activeSelf };
            clone.components.Clear();
            foreach (var part in source.components)
            {
                var copy = (Component)part.Copy();
                copy.gameObject = clone;
                if (copy is MonoBehaviour behaviour) behaviour.awoken = behaviour.started = false;
                clone.components.Add(copy);
            }
            if (clone.activeSelf) clone.Wake();
            return clone;
        }

        /// <summary>
        /// Destruction takes effect at once here: the object and its components are flagged and a
        /// GameObject leaves the scene list, whereas Unity's Destroy waits until after the current
        /// frame's update loop.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is null) return;
            obj.destroyed = true;
            if (obj is GameObject go)
            {
                Engine.objects.Remove(go);
                foreach (var part in go.components) part.destroyed = true;
            }
        }

        public static void DestroyImmediate(Object obj) { Destroy(obj); }

        // No other scene is ever loaded here, so there is nothing to survive.
        public static void DontDestroyOnLoad(Object target) { }

        static bool Alive(Object obj) { return obj is object && !obj.destroyed; }
        public static implicit operator bool(Object obj) { return Alive(obj); }
        public static bool operator ==(Object a, Object b) { return ReferenceEquals(a, b) || !Alive(a) && !Alive(b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return other is Object obj && this == obj; }
        public override int GetHashCode() { return id; }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool inScene;
        public bool activeSelf { get; internal set; } = true;

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            components.Add(new Transform { gameObject = this });
            this.inScene = inScene;
            if (inScene) Engine.objects.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }

        public void SetActive(bool value)
        {
            // Only the flag changes here, and a first activation runs Awake; Unity also calls
            // OnEnable and OnDisable.
            activeSelf = value;
            if (value && inScene) Wake();
        }

        internal void Wake()
        {
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
                if (!behaviour.awoken && !behaviour.destroyed)
                {
                    behaviour.awoken = true;
                    behaviour.Call("Awake");
                }
        }

        public Component AddComponent(Type type)
        {
            var part = (Component)Activator.CreateInstance(type);
            part.gameObject = this;
            components.Add(part);
            if (inScene && activeSelf) Wake();
            return part;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public T GetComponent<T>() where T : Component { return components.OfType<T>().FirstOrDefault(); }

        // Reaches public and private methods by name, as Unity does; Unity logs a message that
        // nothing receives, and this stand-in throws it.
        public void SendMessage(string methodName, object value)
        {
            // Receivers are called whether or not this GameObject is active, unlike Unity, which
            // sends no message to an inactive object.
            bool received = false;
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
                received |= behaviour.Call(methodName, value);
            if (!received) throw new MissingMethodException("SendMessage " + methodName + " has no receiver!");
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Setting enabled only changes the value here, while Unity also calls OnEnable or
        /// OnDisable.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        internal bool Call(string method, object value = null)
        {
            var found = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (found == null || destroyed) return false;
            found.Invoke(this, BindingFlags.DoNotWrapExceptions, null, found.GetParameters().Length == 0 ? null : new[] { value }, null);
            return true;
        }

        /// <summary>
        /// Returns nothing here, where Unity returns a Coroutine; as in Unity, the routine runs at
        /// once up to its first yield.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Engine.Coroutine { owner = this, body = routine };
            if (coroutine.Resume()) Engine.coroutines.Add(coroutine);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Transform : Component, IEnumerable
    {
        public Vector3 position;
        public Quaternion rotation = new Quaternion(0, 0, 0, 1);
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion localRotation { get { return rotation; } set { rotation = value; } }

        public void Rotate(Vector3 eulers) { rotation = rotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z); }
        public void Translate(Vector3 translation) { position = position + rotation * translation; }
        public IEnumerator GetEnumerator() { yield break; }
    }

    public class Camera : Behaviour { }
    public class Material : Object { }

    public class Skybox : Behaviour
    {
        public Material material;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        public Vector3 velocity;

        public void AddForce(Vector3 force, ForceMode mode)
        {
            velocity = velocity + (mode == ForceMode.Force || mode == ForceMode.Acceleration ? force * Time.fixedDeltaTime : force);
        }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public override string ToString() { return Engine.Format(x, y); }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 forward { get { return new Vector3(0, 0, 1); } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator *(float d, Vector3 a) { return a * d; }
        public static float Distance(Vector3 a, Vector3 b) { var d = a - b; return MathF.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z); }
        internal static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
        public override string ToString() { return Engine.Format(x, y, z); }
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        // Degrees, applied as Unity does: around z, then x, then y.
        public static Quaternion Euler(float x, float y, float z) { return Axis(0, 1, 0, y) * Axis(1, 0, 0, x) * Axis(0, 0, 1, z); }

        static Quaternion Axis(float ax, float ay, float az, float degrees)
        {
            float half = degrees * MathF.PI / 360, sin = MathF.Sin(half);
            return new Quaternion(ax * sin, ay * sin, az * sin, MathF.Cos(half));
        }

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
                                  a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var t = 2 * Vector3.Cross(new Vector3(q.x, q.y, q.z), v);
            return v + q.w * t + Vector3.Cross(new Vector3(q.x, q.y, q.z), t);
        }

        public override string ToString() { return Engine.Format(x, y, z, w); }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime, maximumDeltaTime, timeScale;
    }

    public static class Application
    {
        public static int targetFrameRate;
    }

    public static class QualitySettings
    {
        public static int vSyncCount, masterTextureLimit;
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 800 by 600 here, whereas Unity reports the real screen or window size.
        /// </summary>
        public static int width { get { return 800; } }
        public static int height { get { return 600; } }
    }

    // Loads the placeholders copied beside the build output under Resources/: a .mat file is an
    // empty material, any other file a prefab whose lines name the components it carries.
    public static class Resources
    {
        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            var root = Path.Combine(AppContext.BaseDirectory, "Resources");
            var file = Directory.GetFiles(root, "*", SearchOption.AllDirectories)
                .FirstOrDefault(f => Path.ChangeExtension(Path.GetRelativePath(root, f), null) == path);
            if (file == null) return null;
            Object asset = new Material { name = Path.GetFileName(path) };
            if (Path.GetExtension(file) != ".mat")
            {
                var prefab = new GameObject(Path.GetFileName(path), false);
                foreach (var line in File.ReadAllLines(file).Where(l => l.Trim() != ""))
                    prefab.AddComponent(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(line.Trim())).First(t => t != null));
                asset = prefab;
            }
            return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }

        // Each load makes a new asset, and nothing keeps one: there is nothing to unload.
        public static void UnloadUnusedAssets() { }
    }

    /// <summary>The player loop, one frame a call, and the scene it runs.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static float fixedClock;

        public static IReadOnlyList<GameObject> Objects { get { return objects; } }

        internal class Coroutine
        {
            internal MonoBehaviour owner;
            internal IEnumerator body;
            internal float wait;

            internal bool Resume()
            {
                if (!body.MoveNext()) return false;
                wait = body.Current is WaitForSeconds pause ? pause.seconds : 0;
                return true;
            }
        }

        /// <summary>Destroys the scene and sets the engine's settings back to Unity's defaults.</summary>
        public static void Reset()
        {
            foreach (var go in objects.ToList()) Object.Destroy(go);
            coroutines.Clear();
            fixedClock = 0;
            Time.fixedDeltaTime = 0.02f;
            Time.maximumDeltaTime = 1 / 3f;
            Time.timeScale = 1;
            Application.targetFrameRate = -1;
            QualitySettings.vSyncCount = 1;
            QualitySettings.masterTextureLimit = 0;
        }

        /// <summary>Runs one frame of 1/targetFrameRate seconds (1/60 while it is unset) and returns that length.</summary>
        public static float Frame()
        {
            // A frame has a fixed simulated length here, while Unity's deltaTime follows the real
            // time each frame took.
            float length = 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
            Time.deltaTime = Math.Min(length, Time.maximumDeltaTime) * Time.timeScale;
            foreach (var behaviour in Running(false))
                if (!behaviour.started)
                {
                    behaviour.started = true;
                    behaviour.Call("Start");
                }
            for (fixedClock += Time.deltaTime; fixedClock >= Time.fixedDeltaTime; fixedClock -= Time.fixedDeltaTime)
            {
                Send("FixedUpdate");
                // Each physics step moves a body by its velocity alone, with no gravity, drag or
                // collisions, whereas a Unity Rigidbody falls under gravity by default.
                foreach (var body in objects.Where(o => o.activeSelf).Select(o => o.GetComponent<Rigidbody>()).Where(b => b).ToList())
                    body.transform.position = body.transform.position + body.velocity * Time.fixedDeltaTime;
            }
            Send("Update");
            // A coroutine is dropped here only when its owner is destroyed or its routine
            // finishes; Unity also stops it when the owner's GameObject is deactivated.
            foreach (var coroutine in coroutines.ToList())
                if (!coroutine.owner) coroutines.Remove(coroutine);
                else if ((coroutine.wait -= Time.deltaTime) <= 0 && !coroutine.Resume()) coroutines.Remove(coroutine);
            Send("LateUpdate");
            return length;
        }

        /// <summary>Runs frames until that many seconds of frame length have passed.</summary>
        public static void Run(float seconds)
        {
            for (float passed = 0; passed < seconds; passed += Frame()) { }
        }

        static List<MonoBehaviour> Running(bool startedOnly)
        {
            return objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<MonoBehaviour>())
                .Where(b => b.enabled && (b.started || !startedOnly)).ToList();
        }

        static void Send(string message)
        {
            foreach (var behaviour in Running(true))
                if (behaviour.enabled && behaviour.gameObject.activeSelf) behaviour.Call(message);
        }

        internal static string Format(params float[] values)
        {
            return "(" + string.Join(", ", values.Select(v => v.ToString("0.###", CultureInfo.InvariantCulture))) + ")";
        }
    }
}
