// Stand-in for the Unity engine (UnityEngine): the host's side, what the Unity player does around
// the scripts. The example program (and the tests) register scenes and resources, mark prefabs,
// run frames, feed touches and keys, and set the screen, data folder and seed here.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Host
    {
        internal static int _screenWidth = 800;
        internal static int _screenHeight = 480;
        internal static string _pendingLevel;
        private static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
        private static Touch[] _nextTouches = new Touch[0];

        // Exceptions thrown by scripts during messages; Unity logs them and goes on.
        public static readonly List<Exception> Exceptions = new List<Exception>();

        // While a scene or prefab is being built, no Awake is sent.
        public static bool Building { get; private set; }

        public static bool QuitRequested { get; internal set; }

        public static string DataFolder { get; private set; }

        // Clears everything: objects, prefabs, scenes, resources, input, time; then sets the data
        // folder (PlayerPrefs are read from it) and the random seed.
        public static void Reset(string dataFolder, int seed)
        {
            Scene.DestroyScene(true);
            _scenes.Clear();
            Resources._assets.Clear();
            Exceptions.Clear();
            _pendingLevel = null;
            _nextTouches = new Touch[0];
            Input._keysDown.Clear();
            Time.timeScale = 1f;
            QuitRequested = false;
            Directory.CreateDirectory(dataFolder);
            DataFolder = Path.GetFullPath(dataFolder);
            PlayerPrefs.Load();
            Random._random = new System.Random(seed);
        }

        public static void SetScreen(int width, int height)
        {
            _screenWidth = width;
            _screenHeight = height;
        }

        public static void RegisterScene(string name, Action builder)
        {
            _scenes[name] = builder;
        }

        public static void RegisterResource(string path, Object asset)
        {
            Resources._assets[path] = asset;
        }

        // An asset outside the scene: no messages, not found, not hit, kept across level loads.
        public static void MarkPrefab(GameObject prefab)
        {
            foreach (GameObject go in Scene.Hierarchy(prefab))
            {
                go._prefab = true;
            }
        }

        // Runs a builder without Awake, then sends Awake to what it made, as a scene load does.
        public static void Build(Action builder)
        {
            Building = true;
            try
            {
                builder();
            }
            finally
            {
                Building = false;
            }
            Scene.Awaken(Scene.LiveObjects());
        }

        // Destroys the scene but what DontDestroyOnLoad keeps, then builds the named scene.
        public static void LoadLevel(string name)
        {
            Scene.DestroyScene(false);
            Build(_scenes[name]);
        }

        public static void Touch(params Touch[] touches)
        {
            _nextTouches = touches;
        }

        public static void KeyDown(KeyCode key)
        {
            Input._keysDown.Add(key);
        }

        // One frame of the given step: Starts, Updates, contacts, LateUpdates, Invokes, destroys,
        // then a pending level load. After a Quit every object is destroyed and PlayerPrefs are
        // written, as Unity does on quitting.
        public static void Frame(float step)
        {
            Time._step = step;
            Input._touches = _nextTouches;
            _nextTouches = new Touch[0];
            Scene.RunFrame();
            Input._touches = new Touch[0];
            Input._keysDown.Clear();
            if (_pendingLevel != null)
            {
                string level = _pendingLevel;
                _pendingLevel = null;
                LoadLevel(level);
            }
            if (QuitRequested)
            {
                Scene.DestroyScene(true);
                PlayerPrefs.Save();
            }
        }

        // Where a world point shows on the screen of an orthographic camera.
        public static Vector2 ScreenPoint(Camera camera, Vector3 world)
        {
            return camera.WorldToScreenPoint(world);
        }
    }
}
