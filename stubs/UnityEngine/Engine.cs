// Stand-in for the Unity engine's runtime services: time, log, application, screen, player prefs,
// asset bundles, meshes and materials, camera, physics, particles, input and IMGUI. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public enum SystemLanguage { Chinese = 6, English = 10, ChineseSimplified = 40, ChineseTraditional = 41 }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed size, whatever the window; Unity reports the real screen size.
        /// </summary>
        public static int width => 750;
        public static int height => 1334;
    }

    public static class Application
    {
        /// <summary>
        /// Fixed values here, where Unity reports the running player.
        /// </summary>
        public static bool isEditor => false;
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static string version => "1.0";
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        // The folder named by UNITY_PERSISTENT_DATA_PATH, else one under this user's local data.
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "GamePlayer");
                Directory.CreateDirectory(path);
                return path;
            }
        }
    }

    public static class PlayerPrefs
    {
        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        static Dictionary<string, string> Load() => File.Exists(FilePath)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
            : new Dictionary<string, string>();

        /// <summary>
        /// Reads the file on each call, and SetString writes at once; Unity caches prefs and writes
        /// them on Save or quit.
        /// </summary>
        public static string GetString(string key) => Load().TryGetValue(key, out string v) ? v : "";

        public static void SetString(string key, string value)
        {
            var prefs = Load();
            prefs[key] = value;
            File.WriteAllText(FilePath, JsonSerializer.Serialize(prefs));
        }
    }

    public class TextAsset : Object
    {
        public byte[] bytes;
    }

    public class Sprite : Object { }

    public class Texture : Object { }

    public class Font : Object { }

    public static class Resources
    {
        /// <summary>
        /// Always null; Unity loads from Resources folders.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance) => null;
    }

    // A bundle is a folder: each file is one asset named after the file.
    public class AssetBundle : Object
    {
        string m_Folder;

        public static AssetBundle LoadFromFile(string path) => Directory.Exists(path) ? new AssetBundle { m_Folder = path, name = Path.GetFileName(path) } : null;

        public bool Contains(string name) => File.Exists(Path.Combine(m_Folder, name));

        public T LoadAsset<T>(string name) where T : Object
        {
            if (!Contains(name)) return null;
            if (typeof(T) == typeof(TextAsset))
                return (T)(Object)new TextAsset { name = name, bytes = File.ReadAllBytes(Path.Combine(m_Folder, name)) };
            // Only TextAsset and Sprite load, the Sprite without image data; other types give
            // null.
            if (typeof(T) == typeof(Sprite))
                return (T)(Object)new Sprite { name = name };
            return null;
        }

        /// <summary>
        /// Does nothing; Unity frees the bundle.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { }
    }

    public class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Color[] colors = new Color[0];
        public Bounds bounds { get; private set; }

        public Vector3[] vertices
        {
            get => m_Vertices;
            set
            {
                m_Vertices = value;
                if (value.Length == 0) { bounds = new Bounds(); return; }
                Vector3 lo = value[0], hi = value[0];
                foreach (Vector3 v in value) { lo = Vector3.Min(lo, v); hi = Vector3.Max(hi, v); }
                bounds = new Bounds((lo + hi) * 0.5f, hi - lo);
            }
        }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Shader : Object
    {
        static readonly string[] s_Known =
        {
            "Standard", "Unlit/Color", "Particles/Standard Unlit", "Hidden/Post FX/Uber Shader", "Hidden/Post FX/Bloom",
            "Hidden/Post FX/Lut Generator", "Hidden/Post FX/Motion Blur", "Hidden/Post FX/Depth Of Field", "Hidden/Post FX/Blit"
        };
        static readonly List<string> s_Properties = new List<string>();

        /// <summary>
        /// Only the names listed are found; Unity finds any shader in the build.
        /// </summary>
        public static Shader Find(string name) => s_Known.Contains(name) ? new Shader { name = name } : null;

        public static int PropertyToID(string name)
        {
            if (!s_Properties.Contains(name)) s_Properties.Add(name);
            return s_Properties.IndexOf(name);
        }

        internal static string PropertyName(int id) => s_Properties[id];
    }

    public class Material : Object
    {
        readonly Dictionary<int, float> m_Floats = new Dictionary<int, float>();
        public Shader shader;

        public Material(Shader shader) { this.shader = shader; name = shader.name; }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            foreach (var f in source.m_Floats) m_Floats[f.Key] = f.Value;
        }

        public void SetFloat(int nameID, float value) => m_Floats[nameID] = value;
        public float GetFloat(int nameID) => m_Floats.TryGetValue(nameID, out float v) ? v : 0;
        public float GetFloat(string name) => GetFloat(Shader.PropertyToID(name));

        public override string ToString() =>
            name + " {" + string.Join(", ", m_Floats.Select(f => Shader.PropertyName(f.Key) + "=" + f.Value.ToString(System.Globalization.CultureInfo.InvariantCulture))) + "}";
    }

    public class Renderer : Behaviour
    {
        Material m_Material;
        bool m_Instanced;
        public Material sharedMaterial { get => m_Material; set { m_Material = value; m_Instanced = false; } }

        // The renderer's own copy, made the first time it is read, as Unity does.
        public Material material
        {
            get
            {
                if (!m_Instanced && m_Material != null)
                {
                    m_Material = new Material(m_Material) { name = m_Material.name + " (Instance)" };
                    m_Instanced = true;
                }
                return m_Material;
            }
            set => sharedMaterial = value;
        }
    }

    public class MeshRenderer : Renderer { }

    public class Camera : Behaviour
    {
        public Color backgroundColor;
        public bool orthographic;
        public float orthographicSize = 5;
        public float fieldOfView = 60;

        /// <summary>
        /// The Camera's own enabled flag is not checked here, as it is in Unity.
        /// </summary>
        public static Camera main => Host.s_Objects
            .Where(o => o.tag == "MainCamera" && o.activeInHierarchy)
            .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float aspect = (float)Screen.width / Screen.height;
            float halfHeight = orthographic ? orthographicSize : v.z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3(0.5f + v.x / (halfHeight * aspect) * 0.5f, 0.5f + v.y / halfHeight * 0.5f, v.z);
        }
    }

    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    public class Rigidbody : Component
    {
        public float maxAngularVelocity = 7;
        public float angularDrag = 0.05f;
        public Vector3 angularVelocity;
        Vector3 m_Torque;

        /// <summary>
        /// The mode is ignored: each torque acts as an angular acceleration over the next step,
        /// while Unity's Force and Impulse modes go through the body's inertia.
        /// </summary>
        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) => m_Torque += transform.rotation * torque;

        // One physics step: the accumulated torque (as an angular acceleration), drag, the speed
        // limit, then the rotation.
        internal void Step(float dt)
        {
            angularVelocity = (angularVelocity + m_Torque * dt) * (1 - dt * angularDrag);
            m_Torque = Vector3.zero;
            if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
            float speed = angularVelocity.magnitude;
            if (speed > 0) transform.rotation = Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
        }
    }

    public class Animator : Behaviour
    {
        public string currentState;
        public void Play(string stateName) => currentState = stateName;
    }

    public class ParticleSystem : Component
    {
        public struct EmitParams
        {
            public Vector3 position;
            public Color startColor;
            public float startSize;
            public float startLifetime;
        }

        public int particleCount { get; private set; }
        public EmitParams lastEmitted;

        /// <summary>
        /// Particles never expire, so the count only grows, unlike Unity.
        /// </summary>
        public void Emit(EmitParams emitParams, int count)
        {
            lastEmitted = emitParams;
            particleCount += count;
        }
    }

    public enum KeyCode { UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276 }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position, deltaPosition;
        public TouchPhase phase;
    }

    public static class Input
    {
        internal static readonly List<Touch> s_Touches = new List<Touch>();
        internal static readonly Dictionary<KeyCode, int> s_Keys = new Dictionary<KeyCode, int>();
        public static int touchCount => s_Touches.Count;
        public static Touch GetTouch(int index) => s_Touches[index];
        public static bool GetKey(KeyCode key) => s_Keys.TryGetValue(key, out int frames) && frames > 0;
    }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public int fontSize;
        public Font font;
        public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState();
        public GUIStyle() { }
        /// <summary>
        /// Copies only size and font, not the state colours, where Unity copies the whole style.
        /// </summary>
        public GUIStyle(GUIStyle other) { fontSize = other.fontSize; font = other.font; }
    }

    public class GUISkin
    {
        public GUIStyle button = new GUIStyle();
    }

    public static class GUI
    {
        public static GUISkin skin { get; } = new GUISkin();

        // A button is clicked when the host clicked its label for this frame.
        public static bool Button(Rect position, string text, GUIStyle style)
        {
            // Position and style are ignored; only the label decides a click.
            Host.s_GuiLabels.Add(text);
            if (Host.s_GuiClick != text) return false;
            Host.s_GuiClick = null;
            return true;
        }
    }
}
