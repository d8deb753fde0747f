// Stand-in for Unity: time, input, logging, application, and the built-in components (cameras,
// lights, animators, audio, physics, renderers). Nothing is drawn or heard; each keeps its state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
    }

    public enum KeyCode
    {
        UpArrow, DownArrow, Keypad0, Keypad1, Keypad3, Keypad5,
        JoystickButton0, JoystickButton1, JoystickButton3, JoystickButton4, JoystickButton5
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), held = new HashSet<KeyCode>(), taps = new HashSet<KeyCode>();
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKey(KeyCode key) => held.Contains(key);

        internal static void Press(KeyCode key, bool tap)
        {
            down.Add(key); held.Add(key);
            if (tap) taps.Add(key);
        }

        internal static void Release(KeyCode key) => held.Remove(key);

        internal static void EndFrame()
        {
            down.Clear();
            held.ExceptWith(taps);
            taps.Clear();
        }

        internal static void Clear() { down.Clear(); held.Clear(); taps.Clear(); }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Application
    {
        static string path = Path.Combine(Directory.GetCurrentDirectory(), "Assets");
        internal static bool constructing;
        /// <summary>Settable; defaults to the Assets folder under the current directory. As in the engine,
        /// reading it while a component is constructed (in a field initializer) throws.</summary>
        public static string dataPath
        {
            get => constructing ? throw new InvalidOperationException("Application.dataPath may not be read while a component is constructed; read it in Awake or Start.") : path;
            set => path = value;
        }
        /// <summary>Whether the game asked to quit.</summary>
        public static bool quitRequested { get; internal set; }
        public static void Quit() { quitRequested = true; Debug.Log("Application.Quit"); }
    }

    public class AsyncOperation
    {
        internal string scene;
        public bool allowSceneActivation { get; set; } = true;
    }

    public static class Cursor { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class RequireComponent : Attribute
    {
        public readonly Type type;
        public RequireComponent(Type type) { this.type = type; }
    }

    public class Canvas : Behaviour { }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60, aspect = 16f / 9f, nearClipPlane = 0.3f, farClipPlane = 1000;
        /// <summary>The first enabled camera tagged MainCamera on an active object.</summary>
        public static Camera main => Engine.components.OfType<Camera>().FirstOrDefault(c => c.isActiveAndEnabled && c.CompareTag("MainCamera"));
    }

    public static class GeometryUtility
    {
        // Inward planes: left, right, bottom, top, near, far.
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            Transform t = camera.transform;
            Vector3 p = t.position, f = t.forward, r = t.right, u = t.up;
            float tanV = MathF.Tan(camera.fieldOfView * Mathf.Deg2Rad / 2), tanH = tanV * camera.aspect;
            return new[]
            {
                new Plane(r + tanH * f, p), new Plane(-r + tanH * f, p),
                new Plane(u + tanV * f, p), new Plane(-u + tanV * f, p),
                new Plane(f, p + f * camera.nearClipPlane), new Plane(-f, p + f * camera.farClipPlane),
            };
        }
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
        public float intensity = 1;
    }

    public class RuntimeAnimatorController : Object
    {
        public RuntimeAnimatorController(string name = "controller") { this.name = name; }
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public float normalizedTime { get; internal set; }
        public bool IsName(string name) => state == name;
    }

    /// <summary>Each state's clip lasts 1 s; the current state's time grows while enabled.</summary>
    public class Animator : Behaviour
    {
        AnimatorStateInfo current;
        public float speed = 1;
        public RuntimeAnimatorController runtimeAnimatorController;

        public void Play(string stateName)
        {
            if (!current.IsName(stateName)) current = new AnimatorStateInfo { state = stateName };
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => current;
        public bool IsInTransition(int layer) => false;
        internal override void Tick(float dt) => current.normalizedTime += dt * speed;
    }

    public class AudioClip : Object
    {
        public float length { get; }
        public AudioClip(string name = "clip", float length = 1) { this.name = name; this.length = length; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }
        /// <summary>Every clip started by Play or PlayOneShot, in order.</summary>
        public readonly List<AudioClip> played = new List<AudioClip>();
        public void Play() { isPlaying = true; played.Add(clip); }
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip c) => played.Add(c);
    }

    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        public float maxAngularVelocity = 7;
        public Vector3 angularVelocity;

        // Only VelocityChange is modelled: the torque, turned by the body's rotation, is added.
        public void AddRelativeTorque(Vector3 torque, ForceMode mode)
        {
            Vector3 w = angularVelocity + transform.rotation * torque;
            angularVelocity = w.magnitude > maxAngularVelocity ? w.normalized * maxAngularVelocity : w;
        }
    }

    /// <summary>An axis-aligned box around its object: size times scale.</summary>
    public class Collider : Component
    {
        public bool enabled = true, isTrigger;
        public Vector3 center = Vector3.zero, size = Vector3.one;
        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                s = new Vector3(MathF.Abs(s.x), MathF.Abs(s.y), MathF.Abs(s.z));
                return new Bounds(transform.position + Vector3.Scale(center, s), Vector3.Scale(size, s));
            }
        }
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (t.GetComponent<Rigidbody>() is Rigidbody rb) return rb;
                return null;
            }
        }
    }

    public class Collision
    {
        public readonly Collider collider;
        internal Collision(Collider other) { collider = other; }
        public GameObject gameObject => collider.gameObject;
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        /// <summary>The nearest collider box the ray meets within the distance; boxes holding the origin are left out.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            hit = default;
            float best = maxDistance;
            foreach (var c in Engine.components.OfType<Collider>().Where(c => c.enabled && c.gameObject.activeInHierarchy))
            {
                Bounds b = c.bounds;
                if (b.Contains(ray.origin)) continue;
                float near = 0, far = float.MaxValue;
                bool miss = false;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    float o = i == 0 ? ray.origin.x : i == 1 ? ray.origin.y : ray.origin.z;
                    float d = i == 0 ? ray.direction.x : i == 1 ? ray.direction.y : ray.direction.z;
                    float lo = i == 0 ? b.min.x : i == 1 ? b.min.y : b.min.z, hi = i == 0 ? b.max.x : i == 1 ? b.max.y : b.max.z;
                    if (MathF.Abs(d) < 1e-8f) { miss = o < lo || o > hi; continue; }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    near = MathF.Max(near, MathF.Min(t1, t2));
                    far = MathF.Min(far, MathF.Max(t1, t2));
                    miss = near > far;
                }
                if (!miss && near <= best) { best = near; hit = new RaycastHit { collider = c }; }
            }
            return hit.collider != null;
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        public void SetFloat(int nameID, float value) => floats[nameID] = value;
        public float GetFloat(int nameID) => floats.TryGetValue(nameID, out float v) ? v : 0;
    }

    public static class Shader
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        public static int PropertyToID(string name) => ids.TryGetValue(name, out int id) ? id : ids[name] = ids.Count + 1;
    }

    public class Renderer : Component
    {
        Material own;
        /// <summary>This renderer's own material.</summary>
        public Material material { get => own ??= new Material(); set => own = value; }
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }
}
