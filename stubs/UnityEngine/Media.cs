// Stand-in for the Unity engine (UnityEngine): materials, renderers, texts, sound and animation.
// Nothing is drawn or played; each keeps the state it is given, so the host can tell it.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ScaleMode
    {
        StretchToFill,
        ScaleAndCrop,
        ScaleToFit
    }

    public class Texture : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class AnimationClip : Object
    {
    }

    public class Material : Object
    {
        private readonly Dictionary<string, object> _properties = new Dictionary<string, object>();

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public void SetTexture(string propertyName, Texture texture)
        {
            _properties[propertyName] = texture;
        }

        private Texture GetTexture(string propertyName)
        {
            object value;
            return _properties.TryGetValue(propertyName, out value) ? (Texture)value : null;
        }

        public void SetFloat(string propertyName, float value)
        {
            _properties[propertyName] = value;
        }

        public void SetVector(string propertyName, Vector4 vector)
        {
            _properties[propertyName] = vector;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool isPlaying;

        public void Play()
        {
            // Only ever set to true, even with no clip. Unity clears isPlaying once the clip ends,
            // so here it stays true for good after the first Play.
            isPlaying = true;
        }
    }

    public class Animation : Behaviour
    {
        public bool isPlaying;

        public void Play()
        {
            isPlaying = true;
        }
    }

    public struct AnimatorStateInfo
    {
        internal string _name;

        public bool IsName(string name)
        {
            return _name == name;
        }
    }

    public class Animator : Behaviour
    {
        private string _state = "";

        public void CrossFade(string stateName, float transitionDuration)
        {
            // Switches to the state at once and ignores the duration. Unity blends over that time,
            // and it reports the old state as current until the blend ends.
            _state = stateName;
        }

        public void Play(string stateName, int layer)
        {
            _state = stateName;
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            _state = stateName;
        }

        /// <summary>
        /// Ignored; Unity stores the value as an Animator parameter that transitions can test.
        /// </summary>
        public void SetBool(string name, bool value)
        {
        }

        public void SetLookAtPosition(Vector3 lookAtPosition)
        {
        }

        public void SetLookAtWeight(float weight)
        {
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            AnimatorStateInfo info;
            info._name = _state;
            return info;
        }
    }

    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    // Evaluates straight lines between its keys, and holds the end values outside them.
    public class AnimationCurve
    {
        private readonly Keyframe[] _keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            _keys = keys;
        }

        public float Evaluate(float time)
        {
            if (time <= _keys[0].time)
            {
                return _keys[0].value;
            }
            for (int i = 1; i < _keys.Length; i++)
            {
                if (time <= _keys[i].time)
                {
                    float t = (time - _keys[i - 1].time) / (_keys[i].time - _keys[i - 1].time);
                    return Mathf.Lerp(_keys[i - 1].value, _keys[i].value, t);
                }
            }
            return _keys[_keys.Length - 1].value;
        }
    }
}
