// Stand-in for the Unity engine, written for running the game's scripts here: the scene list,
// frames, messages, coroutines, physics contacts, Instantiate and scene loading. Host itself is
// not Unity API: the host side (example/, tests/) runs frames, sets input, gives the scene
// builders and marks prefabs through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        public const float frame = 0.02f;

        //Scene builders by build index
        public static Action[] scenes;
        public static int sceneIndex { get; private set; }
        public static bool quit { get; internal set; }

        internal static double time;
        internal static int? pending;
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<GameObject> doomed = new List<GameObject>();
        static readonly List<(MonoBehaviour owner, IEnumerator routine, double at)> routines = new List<(MonoBehaviour, IEnumerator, double)>();
        static HashSet<(int, int)> touching = new HashSet<(int, int)>();

        public static IEnumerable<GameObject> Live() => scene.Where(g => g.activeInHierarchy);
        public static IEnumerable<T> Components<T>() => Live().SelectMany(g => g.components).OfType<T>();

        //Starts afresh with scene index
        public static void Load(int index)
        {
            doomed.AddRange(scene);
            Kill();
            routines.Clear();
            time = 0;
            Time.timeScale = 1;
            quit = false;
            Input.held.Clear();
            Input.pressed.Clear();
            Build(index);
        }

        //Takes an object and its children out of the scene, to be copied by Instantiate
        public static GameObject Prefab(GameObject original)
        {
            scene.Remove(original);
            foreach (Transform child in original.transform.children) Prefab(child.gameObject);
            return original;
        }

        public static void Press(string key) => Input.pressed.Add(key);
        public static void Scroll(float amount) => Input.scroll = amount;
        public static void Mouse(float x, float y) => Input.mousePosition = new Vector3(x, y, 0);

        public static void Hold(string key, bool down)
        {
            if (down && Input.held.Add(key)) Press(key);
            if (!down) Input.held.Remove(key);
        }

        public static void Frame()
        {
            time += frame * Time.timeScale;
            // Awake is sent only here and after a scene build, so an object instantiated during a
            // frame first gets Awake at the start of the next frame, unlike Unity, which calls it
            // inside Instantiate.
            Wake();
            Each("Start", b => !b.started, b => b.started = true);
            if (Time.timeScale > 0)
            {
                Each("FixedUpdate");
                Step();
            }
            Each("Update");
            foreach (var r in routines.ToArray())
            {
                if (r.owner.destroyed) routines.Remove(r);
                else if (r.at <= time + 1e-6)
                {
                    routines.Remove(r);
                    Guard(() => Run(r.owner, r.routine));
                }
            }
            Kill();
            if (pending is int index)
            {
                pending = null;
                doomed.AddRange(scene.Where(g => !g.kept && g.transform.parent == null));
                Kill();
                Build(index);
            }
            Input.pressed.Clear();
            Input.scroll = 0;
        }

        static void Build(int index)
        {
            sceneIndex = index;
            scenes[index]();
            Wake();
        }

        //Awake for behaviours that became live since the last call
        static void Wake() => Each("Awake", b => !b.awoken, b => b.awoken = true);

        static void Kill()
        {
            foreach (GameObject g in doomed.ToArray()) Remove(g);
            doomed.Clear();
        }

        static void Remove(GameObject g)
        {
            // Removal only flags the object and its components and drops them from the scene list;
            // no OnDestroy message is sent, unlike in Unity.
            g.destroyed = true;
            foreach (Component c in g.components) c.destroyed = true;
            foreach (Transform child in g.transform.children) Remove(child.gameObject);
            scene.Remove(g);
        }

        static bool Live(Behaviour b) => b.enabled && !b.destroyed && b.gameObject.activeInHierarchy;

        static void Each(string message, Func<MonoBehaviour, bool> pick = null, Action<MonoBehaviour> mark = null)
        {
            foreach (MonoBehaviour b in Components<MonoBehaviour>().ToArray())
            {
                if (!Live(b) || (pick != null && !pick(b))) continue;
                mark?.Invoke(b);
                Call(b, message);
            }
        }

        //Reaches every MonoBehaviour on the object that has the method, private ones included
        internal static void Send(GameObject target, string message, params object[] args)
        {
            if (target.destroyed || !target.activeInHierarchy) return;
            foreach (MonoBehaviour b in target.components.OfType<MonoBehaviour>().ToArray()) Call(b, message, args);
        }

        static void Call(MonoBehaviour b, string message, params object[] args)
        {
            MethodInfo method = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null) Guard(() => method.Invoke(b, method.GetParameters().Length == 0 ? null : args));
        }

        //An exception is printed and the frame goes on, as in Unity
        static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e) { Console.WriteLine((e as TargetInvocationException)?.InnerException ?? e); }
        }

        internal static void Run(MonoBehaviour owner, IEnumerator routine)
        {
            // Only WaitForSeconds delays the routine. Any other yielded value, a nested
            // IEnumerator included, waits no time at all, while Unity first runs a yielded
            // IEnumerator to its end.
            if (routine.MoveNext()) routines.Add((owner, routine, time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
        }

        //Moves bodies, then sends messages for boxes that begin to overlap
        static void Step()
        {
            foreach (Rigidbody2D body in Components<Rigidbody2D>().ToArray())
            {
                body.position = body.target ?? body.position + body.velocity * Time.fixedDeltaTime;
                body.target = null;
            }
            BoxCollider2D[] boxes = Components<BoxCollider2D>().Where(b => b.enabled).ToArray();
            var now = new HashSet<(int, int)>();
            var began = new List<(BoxCollider2D, BoxCollider2D)>();
            for (int i = 0; i < boxes.Length; i++)
            {
                for (int j = i + 1; j < boxes.Length; j++)
                {
                    BoxCollider2D a = boxes[i], b = boxes[j];
                    Vector3 d = a.transform.position - b.transform.position;
                    // Overlap compares centres and sizes alone and ignores rotation. Bodies are
                    // never pushed apart, only enter messages are sent, and no Rigidbody2D is
                    // needed. In Unity, solid boxes block each other, Stay and Exit messages
                    // follow, and contacts need a body on one side.
                    if (Mathf.Abs(d.x) >= (a.size.x + b.size.x) / 2 || Mathf.Abs(d.y) >= (a.size.y + b.size.y) / 2) continue;
                    var pair = (Math.Min(a.id, b.id), Math.Max(a.id, b.id));
                    now.Add(pair);
                    if (!touching.Contains(pair)) began.Add((a, b));
                }
            }
            touching = now;
            foreach ((BoxCollider2D a, BoxCollider2D b) in began)
            {
                if (!Live(a) || !Live(b)) continue;
                bool trigger = a.isTrigger || b.isTrigger;
                Send(a.gameObject, trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", trigger ? b : new Collision2D(b.gameObject));
                if (Live(a) && Live(b)) Send(b.gameObject, trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", trigger ? a : new Collision2D(a.gameObject));
            }
        }

        //Copies the hierarchy; references inside it lead to the copies
        internal static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copies = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject clone = Copy(original, null, copies);
            foreach (Component c in copies.Values.OfType<Component>().Where(c => !(c is Transform)))
            {
                foreach (FieldInfo field in Fields(c.GetType()))
                {
                    if (field.GetValue(c) is Object o && copies.TryGetValue(o, out Object copy)) field.SetValue(c, copy);
                }
            }
            clone.name = original.name + "(Clone)";
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            return clone;
        }

        static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> copies)
        {
            var clone = new GameObject(original.name) { tag = original.tag, activeSelf = original.activeSelf };
            clone.transform.SetParent(parent);
            clone.transform.localPosition = original.transform.localPosition;
            clone.transform.eulerAngles = original.transform.eulerAngles;
            copies[original] = clone;
            copies[original.transform] = clone.transform;
            foreach (Component c in original.components.Where(c => !(c is Transform)))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = clone;
                clone.components.Add(copy);
                copies[c] = copy;
                foreach (FieldInfo field in Fields(c.GetType())) field.SetValue(copy, field.GetValue(c));
            }
            foreach (Transform child in original.transform.children) Copy(child.gameObject, clone.transform, copies);
            return clone;
        }

        //Field values of a component's own classes, below Component
        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (; type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) yield return field;
            }
        }
    }
}
