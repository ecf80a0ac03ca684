// Stand-in for the Unity engine (UnityEngine): the scene's objects, the messages sent to the
// scripts, Instantiate's copy of a hierarchy, Destroy, and one frame of the loop.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Keeps the list of scene objects and calls script messages by reflection. Runs a frame as
    /// Start, Update, contact checks, LateUpdate, due Invokes and then deferred destroys. Copies
    /// hierarchies with their serialized fields for Instantiate.
    /// </summary>
    internal static class Scene
    {
        private class Invocation
        {
            public MonoBehaviour Target;
            public string Method;
            public float Due;
        }

        private static readonly List<GameObject> _objects = new List<GameObject>();
        private static readonly List<GameObject> _pendingDestroy = new List<GameObject>();
        private static readonly List<Invocation> _invokes = new List<Invocation>();
        private static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();
        private static HashSet<Tuple<CharacterController, BoxCollider>> _contacts = new HashSet<Tuple<CharacterController, BoxCollider>>();
        private static float _time;

        internal static void Register(GameObject go)
        {
            _objects.Add(go);
        }

        internal static List<GameObject> LiveObjects()
        {
            return _objects.FindAll(g => g.Live);
        }

        internal static List<GameObject> Hierarchy(GameObject root)
        {
            List<GameObject> list = new List<GameObject> { root };
            foreach (Transform child in root.transform._children)
            {
                list.AddRange(Hierarchy(child.gameObject));
            }
            return list;
        }

        // ---------------------------------------------------------------- messages

        private static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            string key = type.FullName + "." + name + parameters;
            MethodInfo found;
            if (_methods.TryGetValue(key, out found))
            {
                return found;
            }
            for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == parameters)
                    {
                        found = m;
                        break;
                    }
                }
            }
            _methods[key] = found;
            return found;
        }

        // Calls the most derived declaration of the message, if the script has one. As in Unity, an
        // exception is logged and the frame goes on.
        private static void Send(Component c, string message, object argument = null)
        {
            MonoBehaviour script = c as MonoBehaviour;
            // A method is picked by its parameter count, so a parameterless OnCollisionEnter is
            // never called here, though Unity would call it.
            MethodInfo m = script == null ? null : FindMethod(c.GetType(), message, argument == null ? 0 : 1);
            if (m == null)
            {
                return;
            }
            try
            {
                m.Invoke(c, argument == null ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                Host.Exceptions.Add(e.InnerException);
                Console.Error.WriteLine(c.GetType().Name + "." + message + ": " + e.InnerException);
            }
        }

        private static bool Enabled(Component c)
        {
            Behaviour b = c as Behaviour;
            return b == null || b.enabled;
        }

        private static void Awaken(Component c)
        {
            c._awoken = true;
            Send(c, "Awake");
            if (Enabled(c))
            {
                Send(c, "OnEnable");
            }
        }

        // Awake and OnEnable for the scripts of live objects that have not had them.
        internal static void Awaken(List<GameObject> objects)
        {
            foreach (GameObject go in objects)
            {
                foreach (Component c in go._components.ToArray())
                {
                    if (go.Live && !c._awoken)
                    {
                        Awaken(c);
                    }
                }
            }
        }

        internal static void SendActivation(GameObject go, bool live)
        {
            if (Host.Building)
            {
                return;
            }
            foreach (Component c in go._components.ToArray())
            {
                if (!c._awoken)
                {
                    if (live)
                    {
                        Awaken(c);
                    }
                }
                else if (Enabled(c))
                {
                    Send(c, live ? "OnEnable" : "OnDisable");
                }
            }
        }

        private static void SendToLive(string message)
        {
            foreach (GameObject go in _objects.ToArray())
            {
                foreach (Component c in go._components.ToArray())
                {
                    if (go.Live && c._started && Enabled(c))
                    {
                        Send(c, message);
                    }
                }
            }
        }

        private static void SendToObject(GameObject go, string message, object argument)
        {
            foreach (Component c in go._components.ToArray())
            {
                if (c._awoken)
                {
                    Send(c, message, argument);
                }
            }
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float delay)
        {
            _invokes.Add(new Invocation { Target = target, Method = method, Due = _time + delay });
        }

        // ---------------------------------------------------------------- the frame

        internal static void RunFrame()
        {
            RunStarts();
            SendToLive("Update");
            // Contacts are checked after Update and FixedUpdate is never sent; Unity runs its
            // physics step and the trigger and collision messages before Update.
            CheckContacts();
            SendToLive("LateUpdate");
            _time += Time.deltaTime;
            foreach (Invocation due in _invokes.FindAll(i => i.Due <= _time))
            {
                _invokes.Remove(due);
                if (!due.Target._destroyed)
                {
                    Send(due.Target, due.Method);
                }
            }
            foreach (GameObject go in _pendingDestroy.ToArray())
            {
                DestroyNow(go);
            }
            _pendingDestroy.Clear();
        }

        // Start before the first Update; what a Start creates starts in the same frame.
        private static void RunStarts()
        {
            bool started = true;
            while (started)
            {
                started = false;
                foreach (GameObject go in _objects.ToArray())
                {
                    foreach (Component c in go._components.ToArray())
                    {
                        if (go.Live && c is MonoBehaviour && c._awoken && !c._started && Enabled(c))
                        {
                            c._started = true;
                            started = true;
                            Send(c, "Start");
                        }
                    }
                }
            }
        }

        // A character controller's first overlap with a box: OnTriggerEnter when either is a
        // trigger, else OnCollisionEnter, to the scripts of both objects.
        private static void CheckContacts()
        {
            HashSet<Tuple<CharacterController, BoxCollider>> now = new HashSet<Tuple<CharacterController, BoxCollider>>();
            List<BoxCollider> boxes = Physics.Boxes(~0);
            foreach (GameObject go in LiveObjects())
            {
                CharacterController controller = go.GetComponent<CharacterController>();
                if (controller == null || !controller.enabled)
                {
                    continue;
                }
                foreach (BoxCollider box in boxes)
                {
                    if (box.gameObject != go && controller.Overlaps(box))
                    {
                        now.Add(Tuple.Create(controller, box));
                    }
                }
            }
            // Only pairs that have just begun touching are reported; the Stay and Exit messages
            // Unity also sends never come here.
            foreach (Tuple<CharacterController, BoxCollider> pair in now)
            {
                if (_contacts.Contains(pair))
                {
                    continue;
                }
                GameObject a = pair.Item1.gameObject;
                GameObject b = pair.Item2.gameObject;
                if (pair.Item1.isTrigger || pair.Item2.isTrigger)
                {
                    SendToObject(b, "OnTriggerEnter", pair.Item1);
                    SendToObject(a, "OnTriggerEnter", pair.Item2);
                }
                else
                {
                    SendToObject(b, "OnCollisionEnter", new Collision { gameObject = a });
                    SendToObject(a, "OnCollisionEnter", new Collision { gameObject = b });
                }
            }
            _contacts = now;
        }

        // ---------------------------------------------------------------- Instantiate and Destroy

        internal static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<Component[]> pairs = new List<Component[]>();
            GameObject copy = CopyHierarchy(original, null, map, pairs);
            copy.name = original.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (Component[] pair in pairs)
            {
                CopyFields(pair[0], pair[1], typeof(Component), map);
            }
            if (!Host.Building)
            {
                Awaken(Hierarchy(copy));
            }
            return copy;
        }

        private static GameObject CopyHierarchy(GameObject source, Transform parent, Dictionary<Object, Object> map, List<Component[]> pairs)
        {
            GameObject go = new GameObject(source.name);
            go.tag = source.tag;
            go.layer = source.layer;
            go._activeSelf = source._activeSelf;
            Transform t = go.transform;
            if (parent != null)
            {
                t.Attach(parent);
            }
            t._localPosition = source.transform._localPosition;
            t._localRotation = source.transform._localRotation;
            t._localScale = source.transform._localScale;
            map[source] = go;
            map[source.transform] = t;
            foreach (Component c in source._components)
            {
                if (!(c is Transform))
                {
                    Component added = go.AddInternal(c.GetType(), false);
                    map[c] = added;
                    pairs.Add(new[] { c, added });
                }
            }
            foreach (Transform child in source.transform._children)
            {
                CopyHierarchy(child.gameObject, t, map, pairs);
            }
            return go;
        }

        // What Unity serializes: public or [SerializeField] fields that are not readonly or
        // [NonSerialized].
        private static bool Serialized(FieldInfo f)
        {
            return !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));
        }

        private static void CopyFields(object source, object target, Type stop, Dictionary<Object, Object> map)
        {
            for (Type t = source.GetType(); t != stop && t != null; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (Serialized(f))
                    {
                        f.SetValue(target, CopyValue(f.GetValue(source), map));
                    }
                }
            }
        }

        // References into the copied hierarchy point at the copies; [Serializable] class values and
        // arrays are copied; assets and anything else are shared.
        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null)
            {
                return null;
            }
            Object unityObject = value as Object;
            if (unityObject != null)
            {
                Object mapped;
                return map.TryGetValue(unityObject, out mapped) ? mapped : value;
            }
            Array array = value as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map), i);
                }
                return copy;
            }
            Type type = value.GetType();
            if (!type.IsValueType && type.IsDefined(typeof(SerializableAttribute), false) && !(value is string) && !(value is Delegate))
            {
                object copy = RuntimeHelpers.GetUninitializedObject(type);
                CopyFields(value, copy, typeof(object), map);
                return copy;
            }
            return value;
        }

        internal static void Destroy(GameObject go)
        {
            if (!_pendingDestroy.Contains(go))
            {
                _pendingDestroy.Add(go);
            }
        }

        // OnDisable and OnDestroy, then the hierarchy is gone: it compares equal to null.
        internal static void DestroyNow(GameObject root)
        {
            if (root._destroyed)
            {
                return;
            }
            List<GameObject> hierarchy = Hierarchy(root);
            foreach (GameObject go in hierarchy)
            {
                foreach (Component c in go._components.ToArray())
                {
                    if (go.Live && c._awoken && Enabled(c))
                    {
                        Send(c, "OnDisable");
                    }
                    if (!go._prefab && c._awoken)
                    {
                        Send(c, "OnDestroy");
                    }
                }
            }
            if (root.transform.parent != null)
            {
                root.transform.parent._children.Remove(root.transform);
            }
            foreach (GameObject go in hierarchy)
            {
                go._destroyed = true;
                foreach (Component c in go._components)
                {
                    c._destroyed = true;
                }
                _objects.Remove(go);
            }
        }

        // Every root but the prefabs and those kept by DontDestroyOnLoad; with all, those too.
        internal static void DestroyScene(bool all)
        {
            foreach (GameObject go in _objects.ToArray())
            {
                if (go.transform.parent == null && (all || (!go._prefab && !go._keep)))
                {
                    DestroyNow(go);
                }
            }
            _pendingDestroy.Clear();
            if (all)
            {
                _invokes.Clear();
                _contacts.Clear();
                _time = 0;
            }
        }
    }
}
