// Stand-in for the game engine (not the engine itself): objects, game objects and components,
// written from what the game's scripts call. A destroyed object compares equal to null.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public string name { get; set; }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static implicit operator bool(Object o) => !IsNull(o);

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b))
                return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);

        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        public override string ToString() => name + " (" + GetType().Name + ")";

        /// <summary>
        /// A live copy of a whole hierarchy, named NAME(Clone); see Host.Copy.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object => (T)(Object)Host.Copy(original as GameObject);

        /// <summary>
        /// The object goes at the end of the frame.
        /// </summary>
        public static void Destroy(Object o)
        {
            if (o)
                Host.destroyQueue.Add(o);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        public int layer;

        public Transform transform { get; internal set; }

        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform());
            Host.objects.Add(this);
        }

        public bool activeSelf => active;

        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            if (!was && activeInHierarchy)
                Host.Activate(this);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t && !c.destroyed)
                    return t;
            return default;
        }

        /// <summary>
        /// Awake runs at once when the object is active; otherwise when it becomes active.
        /// Adding a RectTransform replaces the Transform.
        /// </summary>
        public T AddComponent<T>() where T : Component
        {
            if (typeof(T) == typeof(RectTransform))
                return (T)(Component)transform.ToRect();
            T c = (T)Activator.CreateInstance(typeof(T), true);
            Attach(c);
            if (activeInHierarchy)
                Host.Activate(this);
            return c;
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            if (c is Transform t)
                transform = t;
            components.Add(c);
        }

        /// <summary>
        /// Only active scene objects are found, by their exact name.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject g in Host.objects)
                if (g.name == name && g.activeInHierarchy)
                    return g;
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }
}
