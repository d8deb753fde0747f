// Stand-in for Unity's packages: UI, TextMeshPro, scene management, the Input System and Post
// Processing. Only the members the scripts use, plus the host-side calls a scene builder needs.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = Color.white;
    }

    public class RawImage : Behaviour { }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.Behaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    /// <summary>Loads no content: a scene becomes the active one once its activation is allowed.</summary>
    public static class SceneManager
    {
        static readonly List<AsyncOperation> loading = new List<AsyncOperation>();
        static Scene active;

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation { scene = sceneName };
            loading.Add(op);
            return op;
        }

        /// <summary>
        /// Until a load has been activated, this returns a default Scene whose name is null; in
        /// Unity an active scene always exists and has a name.
        /// </summary>
        public static Scene GetActiveScene() => active;

        internal static void Activate()
        {
            foreach (var op in loading.Where(o => o.allowSceneActivation).ToList())
            {
                loading.Remove(op);
                active = new Scene { name = op.scene };
                Debug.Log($"Scene \"{op.scene}\" became active");
            }
        }

        internal static void Clear() { loading.Clear(); active = default; }
    }
}

namespace UnityEngine.InputSystem
{
    public class ButtonControl
    {
        public bool isPressed { get; internal set; }
    }

    /// <summary>Its directions count as pressed past 0.5.</summary>
    public class StickControl
    {
        Vector2 value;
        public Vector2 ReadValue() => value;
        public void Set(Vector2 v) => value = v;
        public ButtonControl left => new ButtonControl { isPressed = value.x < -0.5f };
        public ButtonControl right => new ButtonControl { isPressed = value.x > 0.5f };
        public ButtonControl up => new ButtonControl { isPressed = value.y > 0.5f };
        public ButtonControl down => new ButtonControl { isPressed = value.y < -0.5f };
    }

    public class Gamepad
    {
        internal static readonly List<Gamepad> devices = new List<Gamepad>();
        public string name = "Gamepad";
        public readonly StickControl leftStick = new StickControl(), rightStick = new StickControl();
        public static IReadOnlyList<Gamepad> all => devices;
        /// <summary>The last one added; null until one is.</summary>
        public static Gamepad current => devices.LastOrDefault();
    }

    public static class InputSystem
    {
        public static T AddDevice<T>() where T : Gamepad, new()
        {
            var device = new T();
            Gamepad.devices.Add(device);
            return device;
        }

        public static void RemoveDevice(Gamepad device) => Gamepad.devices.Remove(device);

        internal static void Clear() => Gamepad.devices.Clear();
    }
}

namespace UnityEngine.Rendering.PostProcessing
{
    public class BoolParameter
    {
        public bool value;
    }

    public class PostProcessEffectSettings
    {
        public BoolParameter enabled = new BoolParameter { value = true };
    }

    public class LensDistortion : PostProcessEffectSettings { }

    public class PostProcessProfile
    {
        readonly List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();

        public T AddSettings<T>() where T : PostProcessEffectSettings, new()
        {
            var s = new T();
            settings.Add(s);
            return s;
        }

        public bool TryGetSettings<T>(out T outSetting) where T : PostProcessEffectSettings
        {
            outSetting = settings.OfType<T>().FirstOrDefault();
            return outSetting != null;
        }
    }

    public class PostProcessVolume : Behaviour
    {
        public PostProcessProfile profile = new PostProcessProfile();
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field)]
    public class FormerlySerializedAsAttribute : Attribute
    {
        /// <summary>
        /// The argument is dropped here; Unity's attribute keeps it in its oldName property, so
        /// data serialized under the old name still loads into the field.
        /// </summary>
        public FormerlySerializedAsAttribute(string oldName) { }
    }
}
