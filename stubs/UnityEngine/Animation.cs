// Stand-in for the Unity engine (not Unity's code): Animator and the legacy Animation.
// Nothing moves; parameters and states are kept.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimationBlendMode
    {
        Blend
    }

    public enum WrapMode
    {
        Default,
        ClampForever
    }

    /// <summary>
    /// length here is a settable one second by default. In Unity it is read-only and comes from the
    /// clip itself.
    /// </summary>
    public class AnimationClip : Object
    {
        // Seconds.
        public float length { get; set; } = 1f;
    }

    public class AnimationState
    {
        public string name { get; internal set; }
        public AnimationClip clip { get; internal set; }
        public bool enabled { get; set; }
        public float weight { get; set; }
        public float normalizedTime { get; set; }
        public AnimationBlendMode blendMode { get; set; }
        public WrapMode wrapMode { get; set; }

        public float length
        {
            get { return clip != null ? clip.length : 0f; }
        }

        public static implicit operator bool(AnimationState exists)
        {
            return exists != null;
        }
    }

    public class Animation : Behaviour
    {
        private List<AnimationState> _states = new List<AnimationState>();

        // The state of the clip with that name, or null.
        public AnimationState this[string name]
        {
            get
            {
                foreach (AnimationState s in _states)
                {
                    if (s.name == name)
                    {
                        return s;
                    }
                }
                return null;
            }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            _states.RemoveAll(s => s.name == newName);
            _states.Add(new AnimationState { name = newName, clip = clip });
        }
    }

    // Parameters are kept in lists so that a clone gets its own copy.
    public class Animator : Behaviour
    {
        private List<string> _names = new List<string>();
        private List<object> _values = new List<object>();

        /// <summary>
        /// This stub does nothing, unlike Unity, which moves the Animator to the named state.
        /// </summary>
        public void Play(string stateName)
        {
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
        }

        public void SetBool(string name, bool value)
        {
            Set(name, value);
        }

        public bool GetBool(string name)
        {
            int i = _names.IndexOf(name);
            return i >= 0 && _values[i] is bool b && b;
        }

        public void SetInteger(string name, int value)
        {
            Set(name, value);
        }

        public int GetInteger(string name)
        {
            int i = _names.IndexOf(name);
            return i >= 0 && _values[i] is int v ? v : 0;
        }

        private void Set(string name, object value)
        {
            int i = _names.IndexOf(name);
            if (i < 0)
            {
                _names.Add(name);
                _values.Add(value);
            }
            else
            {
                _values[i] = value;
            }
        }
    }
}
