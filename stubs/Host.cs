// A plain stand-in for the Unity engine, which can't run here: the host's side of it, the scenes in
// build order, the frame loop, clicks and the editor's gizmo pass. Not the engine's own code.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>The scenes in build order, each built in code by its action.</summary>
        public static readonly List<System.Action> scenes = new List<System.Action>();
        /// <summary>Called once a scene load is due, before the old scene goes.</summary>
        public static System.Action beforeLoad;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static int activeScene;
        internal static int? pendingScene;

        static readonly List<(MonoBehaviour owner, IEnumerator body, int frame)> routines = new List<(MonoBehaviour, IEnumerator, int)>();
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static int frame;

        /// <summary>Starts afresh at that scene, as a play in the editor does.</summary>
        public static void Start(int scene)
        {
            objects.ForEach(o => o.kept = false);
            Input.held = new HashSet<KeyCode>();
            Load(scene);
        }

        /// <summary>One frame, one fixed step long, with those keys held.</summary>
        public static void Frame(params KeyCode[] keys)
        {
            frame++;
            Input.before = Input.held;
            Input.held = new HashSet<KeyCode>(keys);
            foreach (MonoBehaviour script in Components<MonoBehaviour>().Where(s => !s.started))
            {
                script.started = true;
                Send(script, "Start");
            }
            Send("FixedUpdate");
            Triggers();
            Send("Update");
            foreach (var routine in routines.Where(r => r.frame <= frame).ToList())
            {
                routines.Remove(routine);
                Resume(routine.owner, routine.body);
            }
            Send("LateUpdate");
            if (pendingScene is int scene)
            {
                pendingScene = null;
                beforeLoad?.Invoke();
                Load(scene);
            }
        }

        public static void Click(GameObject target) => Send(target, "OnMouseDown");

        public static void DrawGizmos() => Send("OnDrawGizmos");

        internal static List<T> Components<T>() => objects.SelectMany(o => o.components).OfType<T>().ToList();

        /// <summary>Runs a coroutine on to its next yield, and waits there as long as it asks.</summary>
        internal static void Resume(MonoBehaviour owner, IEnumerator body)
        {
            if (body.MoveNext())
            {
                float seconds = (body.Current as WaitForSeconds)?.seconds ?? 0;
                int frames = System.Math.Max(1, (int)System.Math.Ceiling(seconds / Time.fixedDeltaTime - 0.001));
                routines.Add((owner, body, frame + frames));
            }
        }

        static void Load(int scene)
        {
            objects.RemoveAll(o => !o.kept);
            routines.RemoveAll(r => !r.owner.gameObject.kept);
            touching.Clear();
            activeScene = scene;
            scenes[scene]();
            foreach (MonoBehaviour script in Components<MonoBehaviour>().Where(s => !s.awoken))
            {
                script.awoken = true;
                Send(script, "Awake");
            }
        }

        /// <summary>Where a trigger box overlaps another box, both objects' scripts hear of it.</summary>
        static void Triggers()
        {
            List<Collider> boxes = Components<Collider>();
            for (int i = 0; i < boxes.Count; i++)
            {
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    Collider a = boxes[i], b = boxes[j];
                    bool was = touching.Contains((a, b)), now = (a.isTrigger || b.isTrigger) && Overlap(a, b);
                    if (now)
                    {
                        touching.Add((a, b));
                    }
                    else
                    {
                        touching.Remove((a, b));
                    }
                    string message = now ? (was ? "OnTriggerStay" : "OnTriggerEnter") : (was ? "OnTriggerExit" : null);
                    if (message != null)
                    {
                        Send(a.gameObject, message, b);
                        Send(b.gameObject, message, a);
                    }
                }
            }
        }

        static bool Overlap(Collider a, Collider b)
        {
            for (int i = 0; i < 3; i++)
            {
                if (System.Math.Abs(a.transform.position[i] - b.transform.position[i]) >= (a.size[i] + b.size[i]) / 2)
                {
                    return false;
                }
            }
            return true;
        }

        static void Send(string message) => objects.ToList().ForEach(o => Send(o, message));

        static void Send(GameObject target, string message, params object[] args) =>
            target.components.OfType<MonoBehaviour>().ToList().ForEach(s => Send(s, message, args));

        // The scripts' message methods are private, so they are found by name.
        static void Send(MonoBehaviour script, string message, params object[] args) =>
            script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(script, args);
    }
}
