// Stand-in for the Unity engine (UnityEngine): Component, Behaviour and MonoBehaviour, the base
// classes of the game's scripts.
namespace UnityEngine
{
    /// <summary>
    /// Component forwards name, tag, transform and component lookups to the GameObject it is
    /// attached to, and MonoBehaviour.Invoke queues delayed calls on the scene.
    /// </summary>
    public class Component : Object
    {
        internal GameObject _gameObject;
        internal bool _awoken;
        internal bool _started;

        public GameObject gameObject
        {
            get { return _gameObject; }
        }

        public Transform transform
        {
            get { return _gameObject.transform; }
        }

        public override string name
        {
            get { return _gameObject.name; }
            set { _gameObject.name = value; }
        }

        public string tag
        {
            get { return _gameObject.tag; }
            set { _gameObject.tag = value; }
        }

        public Camera camera
        {
            get { return GetComponent<Camera>(); }
        }

        public AudioSource audio
        {
            get { return GetComponent<AudioSource>(); }
        }

        public Collider collider
        {
            get { return GetComponent<Collider>(); }
        }

        public Renderer renderer
        {
            get { return GetComponent<Renderer>(); }
        }

        public T GetComponent<T>() where T : Component
        {
            return _gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        [SerializeField]
        private bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            // Here setting enabled only stores the flag, unlike Unity, which also sends OnEnable
            // or OnDisable to a MonoBehaviour.
            set { _enabled = value; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        // Calls the named method after the delay, in scaled time.
        public void Invoke(string methodName, float time)
        {
            Scene.AddInvoke(this, methodName, time);
        }
    }
}
