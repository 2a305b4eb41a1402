// Stand-in for the Unity engine: objects, components and transforms (written for this project, not Unity's code).
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int count;
        internal int id = ++count;
        internal bool destroyed;
        public string name;

        public static implicit operator bool(Object o) => o != null && !o.destroyed;

        /// <summary>
        /// Destruction takes effect at once here, while Unity defers it to the end of the frame; a
        /// destroyed component also stays in its object's component list.
        /// </summary>
        public static void Destroy(Object o)
        {
            if (o is GameObject g)
            {
                foreach (var child in g.transform.children.ToArray()) Destroy(child.gameObject);
                g.transform.parent = null;
                g.components.ForEach(c => c.destroyed = true);
                Host.objects.Remove(g);
            }
            o.destroyed = true;
        }

        // Copies the whole hierarchy; references into it (also in Lists) point to the copies.
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            var copies = new Dictionary<Object, Object>();
            void Copy(GameObject g)
            {
                foreach (var o in g.components.Prepend<Object>(g)) copies[o] = (Object)o.MemberwiseClone();
                g.transform.children.ForEach(t => Copy(t.gameObject));
            }
            Copy(original);
            foreach (var copy in copies.Values)
            {
                copy.id = ++count;
                // Awake and Start of the copies wait for the next Host.Step, while Unity runs
                // Awake of an active copy inside Instantiate.
                if (copy is MonoBehaviour b) b.awoken = b.started = false;
                for (var type = copy.GetType(); type != null; type = type.BaseType)
                    foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(copy, Repoint(f.GetValue(copy), copies));
                if (copy is GameObject g) Host.objects.Add(g);
            }
            // The copy keeps the original's name, while Unity appends (Clone) to it.
            var root = (GameObject)copies[original];
            root.transform.parent = parent;
            return root;
        }

        static object Repoint(object value, Dictionary<Object, Object> copies)
        {
            if (value is Object o) return copies.GetValueOrDefault(o, o);
            if (value is not IList list || !value.GetType().IsGenericType) return value;
            var copy = (IList)Activator.CreateInstance(value.GetType());
            foreach (var item in list) copy.Add(Repoint(item, copies));
            return copy;
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        public Transform transform;
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Host.objects.Add(this);
        }

        public static GameObject Find(string name) => Host.objects.FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        public GameObject gameObject => this;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// No OnEnable or OnDisable is sent here, unlike Unity.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
        public bool CompareTag(string value) => tag == value;
        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            // Awake waits for the next Host.Step, while Unity calls it inside AddComponent on an
            // active object.
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
        public bool CompareTag(string value) => gameObject.CompareTag(value);
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        public void StartCoroutine(IEnumerator routine) => Host.Resume(this, routine);
        public void StopCoroutine(IEnumerator routine) => Host.coroutines.RemoveAll(c => c.routine == routine);
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    // Rotation is about z only; exact at multiples of 90 degrees.
    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        Transform parentTransform;
        Vector3 euler;
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent
        {
            get => parentTransform;
            set { parentTransform?.children.Remove(this); parentTransform = value; value?.children.Add(this); }
        }

        public Vector3 localEulerAngles
        {
            get => euler;
            set => euler = new Vector3((value.x % 360 + 360) % 360, (value.y % 360 + 360) % 360, (value.z % 360 + 360) % 360);
        }

        public Transform GetChild(int index) => children[index];
        internal float angle => (parent ? parent.angle : 0) + euler.z;
        internal Vector3 lossyScale => parent ? Vector3.Scale(parent.lossyScale, localScale) : localScale;

        public Vector3 position
        {
            get => parent ? parent.position + Rotate(parent.angle, Vector3.Scale(parent.lossyScale, localPosition)) : localPosition;
            set
            {
                var local = parent ? Rotate(-parent.angle, value - parent.position) : value;
                localPosition = parent ? Vector3.Scale(local, new Vector3(1 / parent.lossyScale.x, 1 / parent.lossyScale.y, 1)) : local;
            }
        }

        static Vector3 Rotate(float degrees, Vector3 v)
        {
            double radians = degrees * Math.PI / 180;
            float cos = (float)Math.Round(Math.Cos(radians), 6), sin = (float)Math.Round(Math.Sin(radians), 6);
            return new Vector3(v.x * cos - v.y * sin, v.x * sin + v.y * cos, v.z);
        }

        // The box of a 1x1 unit sprite: centred here, sized by the world scale, turned by the world angle.
        internal Bounds box
        {
            get
            {
                var size = lossyScale;
                bool turned = Math.Round(angle / 90) % 2 != 0;
                return new Bounds(position, new Vector3(Math.Abs(turned ? size.y : size.x), Math.Abs(turned ? size.x : size.y), 0));
            }
        }
    }

    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class HideInInspector : Attribute { }
    public class SerializeField : Attribute { }
}

// CharacterScript's `using UnityEngine.Animations;` needs the namespace; nothing in it is called.
namespace UnityEngine.Animations { internal static class Namespace { } }
