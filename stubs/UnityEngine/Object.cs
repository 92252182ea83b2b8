// Stand-in for the Unity engine, written for running the game's scripts here: objects,
// components, transforms and behaviours, with only the members the scripts call.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int count;
        internal readonly int id = ++count;
        internal bool destroyed;

        public virtual string name { get; set; }

        //A destroyed object equals null, as in Unity
        static bool Dead(Object o) => (object)o == null || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : (object)a == (object)b;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object b ? this == b : o == null && destroyed;
        public override int GetHashCode() => id;
        public override string ToString() => name;

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) => Host.Clone(original, position, rotation);
        public static void Destroy(GameObject obj) => Host.doomed.Add(obj);
        public static void DontDestroyOnLoad(GameObject target) => target.kept = true;
        public static T FindObjectOfType<T>() where T : Component => Host.Components<T>().FirstOrDefault();
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf { get; internal set; } = true;
        internal bool kept;
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Host.scene.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public GameObject gameObject => this;

        /// <summary>
        /// Only the flag changes; no OnEnable or OnDisable message is sent, unlike in Unity.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            // The component gets Awake only at the next Host wake pass, while Unity calls it here
            // on an active object.
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// The options are ignored, so a missing receiver is never reported, unlike Unity with
        /// RequireReceiver.
        /// </summary>
        public void SendMessage(string methodName, SendMessageOptions options) => Host.Send(this, methodName);

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        /// <summary>
        /// An undefined tag gives an empty result here, while Unity throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Host.Live().Where(g => g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public void StartCoroutine(IEnumerator routine) => Host.Run(this, routine);
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 eulerAngles;
        public Transform parent { get; private set; }
        internal readonly List<Transform> children = new List<Transform>();

        //Children follow their parent's position
        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            // Only the parent's position is applied, while Unity also applies its rotation and
            // scale.
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Quaternion rotation { get => Quaternion.Euler(eulerAngles); set => eulerAngles = value.eulerAngles; }
        public Vector3 right => new Vector3(Mathf.Cos(eulerAngles.z * Mathf.Deg2Rad), Mathf.Sin(eulerAngles.z * Mathf.Deg2Rad), 0);

        public void Rotate(Vector3 eulers) => eulerAngles += eulers;

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }

        public Transform GetChild(int index) => children[index];
        public Transform Find(string childName) => children.FirstOrDefault(c => c.name == childName);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class RangeAttribute : System.Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    public class HideInInspector : System.Attribute { }
}
