// Stand-in for the game engine (not the engine itself): the loop that a start program drives.
// This class is the stand-in's own, not an engine API. One Frame runs, in this order: pending
// Starts, Updates, coroutines, end-of-frame waits, trigger contacts, then the destroys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>
        /// The fixed frame step in seconds, before Time.timeScale.
        /// </summary>
        public static float step = 1f / 60f;

        /// <summary>
        /// What the game's scripts threw; each is also printed, and the frame goes on.
        /// </summary>
        public static readonly List<Exception> exceptions = new List<Exception>();

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly List<Routine> s_routines = new List<Routine>();
        static HashSet<(Collider, Collider)> s_touching = new HashSet<(Collider, Collider)>();
        static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();
        static bool s_endOfFrame;

        #region Loop
        public static void Frame()
        {
            Time.frameCount++;
            // Each frame advances time by the fixed step times timeScale, whereas Unity measures
            // deltaTime from the real time between frames.
            Time.deltaTime = step * Time.timeScale;
            Time.time += Time.deltaTime;

            foreach (MonoBehaviour b in s_behaviours.ToArray())
                if (!b.started && Live(b))
                {
                    b.started = true;
                    if (Call(b, "Start") is IEnumerator routine)
                        StartCoroutine(b, routine);
                }
            foreach (MonoBehaviour b in s_behaviours.ToArray())
                if (b.started && Live(b))
                    Call(b, "Update");
            Resume(false);
            s_endOfFrame = true;
            Resume(true);
            s_endOfFrame = false;
            // Trigger contacts come after Update and the coroutines here; Unity sends trigger
            // messages during its physics step, which runs before Update in the same frame.
            Contacts();
            Flush();
            Input.down.Clear();
        }

        /// <summary>
        /// As many frames as the seconds take.
        /// </summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / step);
            for (int i = 0; i < frames; i++)
                Frame();
        }

        /// <summary>
        /// Down for the next frame.
        /// </summary>
        public static void PressKey(KeyCode key) => Input.down.Add(key);

        /// <summary>
        /// What the engine does when the application quits: the preferences are written.
        /// </summary>
        public static void Quit() => PlayerPrefs.Save();

        /// <summary>
        /// Destroys every object at once and starts the clock again, as a new run of the program
        /// would; unsaved preferences are forgotten.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject g in objects.ToArray())
                Kill(g);
            objects.Clear();
            destroyQueue.Clear();
            s_behaviours.Clear();
            s_routines.Clear();
            s_touching.Clear();
            exceptions.Clear();
            Input.down.Clear();
            Time.time = 0f;
            Time.deltaTime = 0f;
            Time.frameCount = 0;
            Time.timeScale = 1f;
            AudioListener.pause = false;
            PlayerPrefs.Reload();
        }

        static bool Live(MonoBehaviour b) => !b.destroyed && b.gameObject.activeInHierarchy;

        static object Call(Component target, string method, params object[] args)
        {
            Type type = target.GetType();
            if (!s_methods.TryGetValue((type, method), out MethodInfo info))
            {
                for (Type t = type; info == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.Name == method && m.GetParameters().Length == args.Length)
                            info = m;
                s_methods[(type, method)] = info;
            }
            if (info == null)
                return null;
            try
            {
                return info.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
                return null;
            }
        }

        static void Report(Exception e)
        {
            exceptions.Add(e);
            Console.Error.WriteLine("[exception] " + e);
        }
        #endregion

        #region Activation and destruction
        /// <summary>
        /// Awake for every component of the active part of the hierarchy that has not had it.
        /// </summary>
        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy)
                return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour b && !b.awoken && !b.destroyed)
                {
                    b.awoken = true;
                    s_behaviours.Add(b);
                    Call(b, "Awake");
                }
            foreach (Transform child in go.transform.children.ToArray())
                Activate(child.gameObject);
        }

        static void Flush()
        {
            while (destroyQueue.Count > 0)
            {
                Object[] queue = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in queue)
                {
                    if (o is GameObject g)
                        Kill(g);
                    else if (o is Component c)
                    {
                        c.gameObject.components.Remove(c);
                        c.destroyed = true;
                    }
                    else
                        o.destroyed = true;
                }
            }
            s_behaviours.RemoveAll(b => b.destroyed);
            s_routines.RemoveAll(r => r.owner.destroyed);
        }

        static void Kill(GameObject g)
        {
            if (g.destroyed)
                return;
            foreach (Transform child in g.transform.children.ToArray())
                Kill(child.gameObject);
            g.transform.m_parent?.children.Remove(g.transform);
            g.destroyed = true;
            foreach (Component c in g.components)
                c.destroyed = true;
            objects.Remove(g);
        }
        #endregion

        #region Coroutines
        internal sealed class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public object wait;
            public int frame;
            public bool yieldedAtEndOfFrame;
            public float until;
            public bool done;
        }

        /// <summary>
        /// Runs at once up to the first yield. It stops when its object is destroyed or inactive.
        /// </summary>
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine r = new Routine { owner = owner, body = body };
            Advance(r);
            if (!r.done)
                s_routines.Add(r);
            return new Coroutine { routine = r };
        }

        static void Advance(Routine r)
        {
            try
            {
                if (!r.body.MoveNext())
                {
                    r.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                Report(e);
                r.done = true;
                return;
            }
            r.wait = r.body.Current;
            r.frame = Time.frameCount;
            r.yieldedAtEndOfFrame = s_endOfFrame;
            if (r.wait is WaitForSeconds w)
                r.until = Time.time + w.seconds;
        }

        /// <summary>
        /// Whatever a coroutine waits for is first looked at in a later frame; an end-of-frame wait
        /// ends at the end of this frame.
        /// </summary>
        static bool Ready(Routine r, bool endOfFrame)
        {
            if (r.wait is WaitForEndOfFrame)
                return endOfFrame && (Time.frameCount > r.frame || !r.yieldedAtEndOfFrame);
            if (endOfFrame || Time.frameCount <= r.frame)
                return false;
            switch (r.wait)
            {
                case WaitForSeconds _: return Time.time >= r.until;
                case CustomYieldInstruction c: return !c.keepWaiting;
                case Coroutine c: return c.routine.done;
                default: return true;
            }
        }

        static void Resume(bool endOfFrame)
        {
            foreach (Routine r in s_routines.ToArray())
            {
                if (r.done)
                    continue;
                if (!Live(r.owner))
                    r.done = true;
                else
                {
                    bool ready;
                    try
                    {
                        ready = Ready(r, endOfFrame);
                    }
                    catch (Exception e)
                    {
                        Report(e);
                        r.done = true;
                        continue;
                    }
                    if (ready)
                        Advance(r);
                }
            }
            s_routines.RemoveAll(r => r.done);
        }
        #endregion

        #region Trigger contacts
        /// <summary>
        /// OnTriggerEnter on both objects when two spheres, one a trigger, start to overlap.
        /// </summary>
        static void Contacts()
        {
            List<SphereCollider> spheres = new List<SphereCollider>();
            foreach (GameObject g in objects)
                if (g.activeInHierarchy && g.GetComponent<SphereCollider>() is SphereCollider s)
                    spheres.Add(s);
            HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < spheres.Count; i++)
                for (int j = i + 1; j < spheres.Count; j++)
                {
                    SphereCollider a = spheres[i], b = spheres[j];
                    // Any overlapping pair in which one sphere is a trigger counts here; Unity
                    // raises trigger messages only when at least one of the two objects also has a
                    // Rigidbody.
                    if (!a.isTrigger && !b.isTrigger)
                        continue;
                    if (Vector3.Distance(a.transform.position, b.transform.position) > Radius(a) + Radius(b))
                        continue;
                    touching.Add((a, b));
                    if (s_touching.Contains((a, b)))
                        continue;
                    // Only OnTriggerEnter is sent here, once when an overlap begins; Unity also
                    // sends OnTriggerStay while the overlap lasts and OnTriggerExit when it ends.
                    Touch(a, b);
                    Touch(b, a);
                }
            s_touching = touching;
        }

        static float Radius(SphereCollider s)
        {
            Vector3 scale = s.transform.lossyScale;
            return s.radius * Math.Max(Math.Abs(scale.x), Math.Max(Math.Abs(scale.y), Math.Abs(scale.z)));
        }

        static void Touch(Collider self, Collider other)
        {
            foreach (Component c in self.gameObject.components.ToArray())
                if (c is MonoBehaviour b && Live(b))
                    Call(b, "OnTriggerEnter", other);
        }
        #endregion

        #region Copies
        /// <summary>
        /// Copies the hierarchy with its components. Public and [SerializeField] fields are copied;
        /// [Serializable] values and lists are deep-copied; references to objects inside the copy
        /// point at the copies, others stay. Awake runs at once when the copy is active.
        /// </summary>
        internal static GameObject Copy(GameObject original)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = Clone(original, map);
            root.name = original.name + "(Clone)";
            root.transform.m_localPosition = original.transform.position;
            root.transform.m_localEuler = original.transform.eulerAngles;
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component source)
                    CopyFields(source, pair.Value, map);
            Activate(root);
            return root;
        }

        static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name) { layer = source.layer, active = source.active };
            if (source.transform is RectTransform)
                copy.transform.ToRect();
            copy.transform.CopyLocal(source.transform);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
                if (!(c is Transform))
                {
                    Component clone = (Component)Activator.CreateInstance(c.GetType(), true);
                    copy.Attach(clone);
                    map[c] = clone;
                }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = Clone(child.gameObject, map);
                childCopy.transform.m_parent = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        static readonly object s_skip = new object();

        static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            for (Type t = source.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0 || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                        continue;
                    object value = CopyValue(f.GetValue(source), map);
                    if (value != s_skip)
                        f.SetValue(target, value);
                }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null)
                return null;
            if (value is Object o)
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            Type type = value.GetType();
            if (type.IsValueType || value is string)
                return value;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list)
                    copy.Add(CopyValue(item, map));
                return copy;
            }
            if ((type.Attributes & TypeAttributes.Serializable) != 0 && type.Assembly != typeof(object).Assembly)
            {
                object copy = RuntimeHelpers.GetUninitializedObject(type);
                CopyFields(value, copy, map);
                return copy;
            }
            return s_skip;
        }
        #endregion
    }
}
