// Stand-in for the Unity engine (UnityEngine): objects, components and the scene hierarchy, plain
// and in memory. It draws nothing; Engine.cs runs the scripts' message calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private string _name;
        internal bool Destroyed;

        public virtual string name { get => _name; set => _name = value; }

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b) =>
            a is null ? b is null || b.Destroyed : b is null ? a.Destroyed : ReferenceEquals(a, b);

        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => base.Equals(other);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>Clones the original's whole GameObject; the copy is active, as a prefab's instance is.</summary>
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            var source = original as GameObject ?? ((Component) (object) original).gameObject;
            var copy = Clone(source);
            copy.transform.SetParent(parent, worldPositionStays);
            // Unity keeps the original's active state, so an inactive original gives an inactive
            // copy there. This stub activates every copy.
            copy.SetActive(true);
            return original is GameObject
                ? (T) (object) copy
                : (T) (object) copy.Components[source.Components.IndexOf((Component) (object) original)];
        }

        private static GameObject Clone(GameObject source)
        {
            var copy = new GameObject(source.name + "(Clone)") { tag = source.tag };
            copy.SetActive(false);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localScale = source.transform.localScale;
            foreach (var component in source.Components.Skip(1))
            {
                // MemberwiseClone copies fields shallowly, so a list or array field is shared with
                // the original. Unity gives the clone its own copy of serialized fields.
                var clone = (Component) component.MemberwiseClone();
                clone.gameObject = copy;
                if (clone is Behaviour behaviour) behaviour.Awoken = behaviour.Started = false;
                copy.Components.Add(clone);
            }
            foreach (var child in source.transform.Children)
            {
                var childCopy = Clone(child.gameObject);
                childCopy.transform.SetParent(copy.transform, false);
                childCopy.SetActive(child.gameObject.activeSelf);
            }
            return copy;
        }

        /// <summary>
        /// Unity destroys at the end of the frame. This stub removes the object, its children and
        /// its components at once.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject gameObject)
            {
                foreach (var child in gameObject.transform.Children.ToList()) Destroy(child.gameObject);
                gameObject.Components.ForEach(c => c.Destroyed = true);
                gameObject.transform.SetParent(null, true);
                GameObject.All.Remove(gameObject);
            }
            else if (obj is Component component)
            {
                component.gameObject.Components.Remove(component);
            }
            obj.Destroyed = true;
        }

        /// <summary>
        /// Does nothing here. Unity moves the object into a scene that is kept when another scene
        /// loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        public static T FindObjectOfType<T>() where T : Object =>
            GameObject.All.Where(g => g.activeInHierarchy).SelectMany(g => g.Components).OfType<T>().FirstOrDefault();
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> All = new List<GameObject>();
        internal readonly List<Component> Components = new List<Component>();
        private bool _active = true;
        public string tag = "Untagged";

        /// <summary>With typeof(RectTransform) among the types, the object gets a RectTransform, as UI objects do.</summary>
        public GameObject(string name = "GameObject", params Type[] components)
        {
            this.name = name;
            All.Add(this);
            // Any other listed type is ignored here, unlike Unity, which adds every component
            // named.
            AddComponent(components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
        }

        public Transform transform => (Transform) Components[0];
        public bool activeSelf => _active;
        public bool activeInHierarchy => _active && !Destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public bool CompareTag(string value) => tag == value;

        /// <summary>Activating an object wakes the components in its hierarchy that have not woken yet.</summary>
        public void SetActive(bool value)
        {
            _active = value;
            if (activeInHierarchy) Wake();
        }

        private void Wake()
        {
            foreach (var behaviour in Components.OfType<Behaviour>().Where(b => !b.Awoken).ToList())
            {
                behaviour.Awoken = true;
                Engine.Send(behaviour, "Awake");
            }
            foreach (var child in transform.Children.Where(c => c.gameObject.activeInHierarchy).ToList()) child.gameObject.Wake();
        }

        public T AddComponent<T>() where T : Component => (T) AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var component = (Component) System.Activator.CreateInstance(type);
            component.gameObject = this;
            Components.Add(component);
            if (component is Behaviour behaviour && activeInHierarchy)
            {
                behaviour.Awoken = true;
                Engine.Send(behaviour, "Awake");
            }
            return component;
        }

        public T GetComponent<T>() => Components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.Components.OfType<T>().ToArray();

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }
    }

    /// <summary>Position is local to the parent: a child moves with it (rotation and scale are not composed).</summary>
    public class Transform : Component
    {
        internal readonly List<Transform> Children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Transform parent { get; private set; }

        public Vector3 position
        {
            get => parent is null ? localPosition : parent.position + localPosition;
            set => localPosition = parent is null ? value : value - parent.position;
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            var world = position;
            parent?.Children.Remove(this);
            parent = newParent;
            parent?.Children.Add(this);
            if (worldPositionStays) position = world;
        }

        public int childCount => Children.Count;
        public Transform GetChild(int index) => Children[index];
    }

    public class RectTransform : Transform
    {
    }

    public class Behaviour : Component
    {
        internal bool Awoken, Started;
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(System.Collections.IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void StopAllCoroutines() => Engine.StopCoroutines(this);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T { name = typeof(T).Name };
    }
}
