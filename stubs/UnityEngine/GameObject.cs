// Stand-in for the Unity engine (UnityEngine): GameObject, a named, tagged holder of components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;
        internal bool _prefab;
        internal bool _keep;
        private readonly Transform _transform;

        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            _transform = (Transform)AddInternal(typeof(Transform), false);
            Scene.Register(this);
        }

        public Transform transform
        {
            get { return _transform; }
        }

        public bool activeInHierarchy
        {
            get { return _activeSelf && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy); }
        }

        // Scene objects that get messages, are found and are hit: active, not destroyed, not a prefab.
        internal bool Live
        {
            get { return !_destroyed && !_prefab && activeInHierarchy; }
        }

        public Renderer renderer
        {
            get { return GetComponent<Renderer>(); }
        }

        public Collider collider
        {
            get { return GetComponent<Collider>(); }
        }

        public void SetActive(bool value)
        {
            if (value == _activeSelf)
            {
                return;
            }
            List<GameObject> hierarchy = Scene.Hierarchy(this);
            List<bool> before = hierarchy.ConvertAll(g => g.Live);
            _activeSelf = value;
            for (int i = 0; i < hierarchy.Count; i++)
            {
                if (before[i] != hierarchy[i].Live)
                {
                    Scene.SendActivation(hierarchy[i], hierarchy[i].Live);
                }
            }
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component c in _components)
            {
                T found = c as T;
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public T AddComponent<T>() where T : Component
        {
            T added = (T)AddInternal(typeof(T), true);
            if (Live && !Host.Building)
            {
                Scene.Awaken(new List<GameObject> { this });
            }
            return added;
        }

        internal Component AddInternal(Type type, bool withRequired)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (withRequired && !HasComponent(required.Type))
                {
                    AddInternal(required.Type, true);
                }
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c._gameObject = this;
            _components.Add(c);
            return c;
        }

        private bool HasComponent(Type type)
        {
            return _components.Exists(c => type.IsInstanceOfType(c));
        }

        public static GameObject Find(string name)
        {
            // A name containing '/' is compared as a whole here, while Unity reads it as a path
            // through the hierarchy.
            return Scene.LiveObjects().Find(g => g.name == name);
        }

        public static GameObject FindWithTag(string tag)
        {
            // A tag that is not defined just finds nothing in this stub, unlike Unity, which
            // throws for a tag missing from its tag list; the same holds for
            // FindGameObjectsWithTag.
            return Scene.LiveObjects().Find(g => g.tag == tag);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Scene.LiveObjects().FindAll(g => g.tag == tag).ToArray();
        }
    }
}
