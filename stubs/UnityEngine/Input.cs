// Stand-in for the Unity engine (UnityEngine): Input, fed frame by frame by the host.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public enum KeyCode
    {
        Escape = 27
    }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        internal static Touch[] _touches = new Touch[0];
        internal static readonly HashSet<KeyCode> _keysDown = new HashSet<KeyCode>();

        public static Touch[] touches
        {
            get { return _touches; }
        }

        // True in the one frame the key went down.
        public static bool GetKeyDown(KeyCode key)
        {
            return _keysDown.Contains(key);
        }

        // No axes are fed: no stick, no arrow keys.
        public static float GetAxis(string axisName)
        {
            return 0f;
        }
    }
}
