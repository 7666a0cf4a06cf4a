// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.SceneManagement and
// UnityEngine.EventSystems). Unity is the host and is not rebuilt: this holds only the members that
// the game's scripts and its start call, and Host, the engine's own part that the start drives
// (loading a scene, running a frame).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    // Not Unity's API: the engine's part. The start gives the build order and lays out each scene.
    public static class Host
    {
        public static string[] buildScenes = new string[0];
        public static Action<string> layout = scene => { };
        internal static SceneManagement.Scene scene;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        // clears the objects, has the host lay out the scene, then calls Awake on every script and then Start
        internal static void Load(int buildIndex)
        {
            objects.Clear();
            touching.Clear();
            scene = new SceneManagement.Scene { name = buildScenes[buildIndex], buildIndex = buildIndex };
            layout(scene.name);
            foreach (GameObject o in objects.ToArray()) o.SendMessage("Awake");
            foreach (GameObject o in objects.ToArray()) o.SendMessage("Start");
        }

        // Update on every script, then OnTriggerEnter2D on a body's scripts once as it enters another enabled box
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            foreach (GameObject o in objects.ToArray()) o.SendMessage("Update");
            var boxes = objects.Select(o => o.GetComponent<BoxCollider2D>()).Where(c => c != null && c.enabled).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            foreach (BoxCollider2D body in boxes.Where(c => c.GetComponent<Rigidbody2D>() != null))
            {
                foreach (BoxCollider2D other in boxes.Where(c => c != body && Overlap(body, c)))
                {
                    now.Add((body, other));
                    // The trigger goes only to the body's own object, unlike Unity, which also
                    // sends OnTriggerEnter2D to the other collider's object.
                    if (!touching.Contains((body, other))) body.gameObject.SendMessage("OnTriggerEnter2D", other);
                }
            }
            touching = now;
        }

        static bool Overlap(BoxCollider2D a, BoxCollider2D b)
        {
            Vector3 p = a.GetComponent<Transform>().position, q = b.GetComponent<Transform>().position;
            return Math.Abs(p.x - q.x) * 2 < a.size.x + b.size.x && Math.Abs(p.y - q.y) * 2 < a.size.y + b.size.y;
        }
    }

    public class GameObject
    {
        public string name;
        public string tag = "Untagged";
        readonly List<Component> components = new List<Component>();

        // a Transform comes with every object, unless a RectTransform is given
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            foreach (Type type in components.Any(t => typeof(Transform).IsAssignableFrom(t)) ? components : components.Prepend(typeof(Transform)))
            {
                Component c = (Component)Activator.CreateInstance(type);
                c.gameObject = this;
                this.components.Add(c);
            }
            Host.objects.Add(this);
        }

        public T GetComponent<T>() where T : class
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public static GameObject Find(string name)
        {
            return Host.objects.FirstOrDefault(o => o.name == name);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Host.objects.Where(o => o.tag == tag).ToArray();
        }

        // calls the method of that name, public or not, on every script of the object that has it
        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component c in components.ToArray())
            {
                MethodInfo m = c.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                // A missing method is skipped silently here, unlike Unity's default SendMessage,
                // which logs an error when no script has a receiver.
                m?.Invoke(c, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { value }, null);
            }
        }
    }

    public class Component
    {
        public GameObject gameObject;

        public T GetComponent<T>() where T : class
        {
            return gameObject.GetComponent<T>();
        }

        public bool CompareTag(string tag)
        {
            return gameObject.tag == tag;
        }
    }

    public class Behaviour : Component { public bool enabled = true; }
    public class MonoBehaviour : Behaviour { }
    /// <summary>
    /// Transforms have no parent or scale here, and rotation only stores Euler angles.
    /// </summary>
    public class Transform : Component { public Vector3 position; public Quaternion rotation; }
    public class RectTransform : Transform { }
    public class Rigidbody2D : Component { public Vector2 velocity; }
    public class Collider2D : Behaviour { }
    public class BoxCollider2D : Collider2D { public Vector2 size = new Vector2(1f, 1f); }
    public class Canvas : Behaviour { }
    public class AudioSource : Behaviour { public bool isPlaying = true; public void Stop() { isPlaying = false; } }
    public class Renderer : Component { public Material material = new Material(); }
    public class SpriteRenderer : Renderer { public Color color = Color.white; }
    public class TrailRenderer : Renderer { public float time; }

    public class Camera : Behaviour
    {
        // the scene's "Main Camera"
        public static Camera main => GameObject.Find("Main Camera")?.GetComponent<Camera>();
    }

    public class Material
    {
        public Color color = Color.white;
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        /// <summary>
        /// SetColor only records the value and never changes color, unlike Unity, where setting the
        /// main color property also changes Material.color.
        /// </summary>
        public void SetColor(string name, Color value) { colors[name] = value; }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color black => new Color(0f, 0f, 0f);
        public static Color white => new Color(1f, 1f, 1f);

        public static Color operator -(Color c, Color d) { return new Color(c.r - d.r, c.g - d.g, c.b - d.b, c.a - d.a); }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
        public static Vector2 operator /(Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }

        // the angle in degrees between the two directions (0 where one is zero)
        public static float Angle(Vector3 from, Vector3 to)
        {
            double lengths = Math.Sqrt((from.x * from.x + from.y * from.y + from.z * from.z) * (to.x * to.x + to.y * to.y + to.z * to.z));
            if (lengths < 1e-15) return 0f;
            double dot = from.x * to.x + from.y * to.y + from.z * to.z;
            return (float)(Math.Acos(Math.Clamp(dot / lengths, -1, 1)) * 180 / Math.PI);
        }
    }

    public struct Quaternion
    {
        public Vector3 eulerAngles;

        /// <summary>
        /// The angles are kept exactly as given, unlike Unity, which returns eulerAngles wrapped
        /// into 0 to 360.
        /// </summary>
        public static Quaternion Euler(float x, float y, float z) { return new Quaternion { eulerAngles = new Vector3(x, y, z) }; }
    }

    public static class Mathf
    {
        public static float Sin(float f) { return (float)Math.Sin(f); }
        public static float Floor(float f) { return (float)Math.Floor(f); }
        public static float Min(float a, float b) { return Math.Min(a, b); }
    }

    public static class Application { public static int targetFrameRate; }
    public static class Time { public static float deltaTime; }

    public enum TouchPhase { Began, Moved, Stationary, Ended }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    // the host sets the fingers down and the axes held
    public static class Input
    {
        public static readonly List<Touch> touches = new List<Touch>();
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static int touchCount => touches.Count;
        public static Touch GetTouch(int index) { return touches[index]; }
        /// <summary>
        /// An axis that was never set gives 0, unlike Unity, which throws for an axis name that is
        /// not defined.
        /// </summary>
        public static float GetAxis(string axisName) { return axes.GetValueOrDefault(axisName); }
    }

    // kept in memory for the run
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) { return prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static void SetInt(string key, int value) { prefs[key] = value; }
        public static float GetFloat(string key, float defaultValue = 0f) { return prefs.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static void SetFloat(string key, float value) { prefs[key] = value; }
        public static void DeleteAll() { prefs.Clear(); }
    }

    public static class RectTransformUtility
    {
        // a 1920 × 1080 screen that shows 10 units from bottom to top (108 pixels a unit) around the camera
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            Vector3 d = worldPoint - cam.GetComponent<Transform>().position;
            return new Vector2(960f + d.x * 108f, 540f + d.y * 108f);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour { public string text = ""; }
    public class Slider : Behaviour { public float value; }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public int buildIndex;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return Host.scene; }
        /// <summary>
        /// The scene is replaced at once, unlike Unity, which finishes the load in the next frame.
        /// </summary>
        public static void LoadScene(string sceneName) { Host.Load(Array.IndexOf(Host.buildScenes, sceneName)); }
        public static void LoadScene(int sceneBuildIndex) { Host.Load(sceneBuildIndex); }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        public static readonly EventSystem current = new EventSystem();
        // set by the host: the finger is over a UI element
        public bool pointerOverUI;

        public bool IsPointerOverGameObject(int pointerId) { return pointerOverUI; }
    }
}
