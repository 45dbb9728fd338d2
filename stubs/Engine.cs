// A plain stand-in for the Unity engine, which can't run here: the members that the scripts in src/
// call, written from those callers, so that the scripts build and run. Not the engine's own code.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using N = System.Numerics;

namespace UnityEngine
{
    public class Object
    {
        internal bool kept;

        public static void DontDestroyOnLoad(Object target) => target.kept = true;
    }

    public class GameObject : Object
    {
        public string name;
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf = true;
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Host.objects.Add(this);
        }

        /// <summary>
        /// Only the flag changes here, and the host still sends messages to an inactive object's
        /// scripts; in Unity an inactive object's scripts get no Update or other frame messages.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        /// <summary>
        /// Awake is sent only when the host loads a scene, unlike Unity, where a script added at
        /// run time is awoken at once by AddComponent.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Inactive objects are found too, unlike Unity, where Find gives only active ones.
        /// </summary>
        public static GameObject Find(string name) => Host.objects.Find(o => o.name == name);

        /// <summary>
        /// A tag that no object holds gives null, undefined tags included, and inactive objects
        /// count; Unity throws for a tag that isn't defined and looks only at active objects.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Host.objects.Find(o => o.tag == tag);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        // The stand-in keeps no hierarchy, so an object's components are all its children hold.
        public T GetComponentInChildren<T>() => gameObject.GetComponent<T>();

        public bool CompareTag(string tag) => gameObject.tag == tag;
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        /// <summary>
        /// Nothing is returned here, where Unity returns a Coroutine.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) => Host.Resume(this, routine);
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = new Quaternion(0, 0, 0, 1);

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            N.Vector3 z = N.Vector3.Normalize((worldPosition - position).ToNumerics());
            N.Vector3 x = N.Vector3.Normalize(N.Vector3.Cross(worldUp.ToNumerics(), z));
            N.Vector3 y = N.Vector3.Cross(z, x);
            N.Quaternion q = N.Quaternion.CreateFromRotationMatrix(
                new N.Matrix4x4(x.X, x.Y, x.Z, 0, y.X, y.Y, y.Z, 0, z.X, z.Y, z.Z, 0, 0, 0, 0, 1));
            rotation = new Quaternion(q.X, q.Y, q.Z, q.W);
        }
    }

    /// <summary>An axis-aligned box of the given size, centred on its object.</summary>
    public class Collider : Component
    {
        public bool isTrigger;
        public Vector3 size = Vector3.one;
    }

    public class Rigidbody : Component
    {
        public Vector3 position
        {
            get => transform.position;
            set => transform.position = value;
        }

        public void MovePosition(Vector3 position) => transform.position = position;
    }

    public class Material
    {
        public Color color;
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public class Animator : Component
    {
        // Kept for the host to show; the scripts may set the same trigger every frame.
        public string lastTrigger;

        public void SetTrigger(string name) => lastTrigger = name;
    }

    public class Camera : Component
    {
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public static class Time
    {
        public static float fixedDeltaTime = 0.02f;
    }

    public static class Debug
    {
        public static void Log(object message) => System.Console.WriteLine(message);

        public static void LogWarning(object message) => System.Console.WriteLine("Warning: " + message);
    }

    public static class Gizmos
    {
        public static Color color;

        public static void DrawWireCube(Vector3 center, Vector3 size) =>
            System.Console.WriteLine($"gizmo: {color} wire cube at {center}, size {size}");
    }

    public enum KeyCode
    {
        Alpha1, Alpha2, Alpha3, Alpha4, UpArrow, DownArrow, LeftArrow, RightArrow, W, A, S, D
    }

    /// <summary>Keys held this frame, as the host gives them, against those of the frame before.</summary>
    public static class Input
    {
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();

        // Each axis: its negative keys, then its positive ones.
        static readonly Dictionary<string, KeyCode[]> axes = new Dictionary<string, KeyCode[]>
        {
            ["Horizontal"] = new[] { KeyCode.LeftArrow, KeyCode.A, KeyCode.RightArrow, KeyCode.D },
            ["Vertical"] = new[] { KeyCode.DownArrow, KeyCode.S, KeyCode.UpArrow, KeyCode.W },
        };

        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !before.Contains(key);

        public static float GetAxisRaw(string axisName)
        {
            KeyCode[] keys = axes[axisName];
            return (keys.Skip(2).Any(held.Contains) ? 1 : 0) - (keys.Take(2).Any(held.Contains) ? 1 : 0);
        }

        public static bool GetButtonUp(string buttonName) =>
            axes[buttonName].Any(before.Contains) && !axes[buttonName].Any(held.Contains);
    }

    public static class Mathf
    {
        public static float Abs(float f) => System.MathF.Abs(f);
        public static float Round(float f) => System.MathF.Round(f);
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public enum QueryTriggerInteraction
    {
        Ignore, Collide
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        /// <summary>
        /// The direction is kept as given, so Raycast measures distance in its lengths; Unity's Ray
        /// normalizes the direction.
        /// </summary>
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction;
        }
    }

    public static class Physics
    {
        /// <summary>
        /// True when the ray enters, within maxDistance, a box on a layer of the mask. A box that
        /// holds the ray's origin is not entered.
        /// </summary>
        public static bool Raycast(Ray ray, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            foreach (Collider box in Host.Components<Collider>())
            {
                if ((layerMask & 1 << box.gameObject.layer) == 0
                    || box.isTrigger && queryTriggerInteraction == QueryTriggerInteraction.Ignore)
                {
                    continue;
                }
                float near = float.NegativeInfinity, far = float.PositiveInfinity;
                for (int i = 0; i < 3; i++)
                {
                    float origin = ray.origin[i], direction = ray.direction[i];
                    float low = box.transform.position[i] - box.size[i] / 2, high = low + box.size[i];
                    if (direction == 0)
                    {
                        // Parallel to this slab: inside it or never in the box.
                        far = origin < low || origin > high ? -1 : far;
                        continue;
                    }
                    float t1 = (low - origin) / direction, t2 = (high - origin) / direction;
                    near = System.Math.Max(near, System.Math.Min(t1, t2));
                    far = System.Math.Min(far, System.Math.Max(t1, t2));
                }
                if (near >= 0 && near <= far && near <= maxDistance)
                {
                    return true;
                }
            }
            return false;
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        /// <summary>
        /// Any index other than 0 or 1 gives z, where Unity throws IndexOutOfRangeException.
        /// </summary>
        public float this[int index] => index == 0 ? x : index == 1 ? y : z;

        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 back => new Vector3(0, 0, -1);
        public static Vector3 left => new Vector3(-1, 0, 0);
        public static Vector3 right => new Vector3(1, 0, 0);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 one => new Vector3(1, 1, 1);

        public static Vector3 operator +(Vector3 a, Vector3 b) =>
            new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) =>
            new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public static float Distance(Vector3 a, Vector3 b) => (a - b).ToNumerics().Length();

        internal N.Vector3 ToNumerics() => new N.Vector3(x, y, z);

        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Vector3 operator *(Quaternion rotation, Vector3 point)
        {
            N.Vector3 v = N.Vector3.Transform(point.ToNumerics(), new N.Quaternion(rotation.x, rotation.y, rotation.z, rotation.w));
            return new Vector3(v.X, v.Y, v.Z);
        }

        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2}, {w:F2})";
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color green => new Color(0, 1, 0);
        public static Color white => new Color(1, 1, 1);

        public override string ToString() => $"RGBA({r:F2}, {g:F2}, {b:F2}, {a:F2})";
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text;
    }

    public class Toggle : MonoBehaviour
    {
        public bool isOn;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        public static int sceneCountInBuildSettings => Host.scenes.Count;

        public static Scene GetActiveScene() => new Scene { buildIndex = Host.activeScene };

        // Takes effect at the end of the frame.
        public static void LoadScene(int sceneBuildIndex) => Host.pendingScene = sceneBuildIndex;
    }
}

namespace Cinemachine
{
    public class CinemachineVirtualCamera : UnityEngine.MonoBehaviour
    {
        public UnityEngine.Transform Follow;
    }
}
