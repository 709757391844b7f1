// Stand-in for the Unity engine's audio and animation (AudioSource, AudioClip, Animator): they keep
// their values and parameters and play nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        internal float seconds;

        public float length { get { return seconds; } }
    }

    public class AudioSource : Behaviour
    {
        [NonSerialized]
        internal bool playing;

        public AudioClip clip { get; set; }
        public bool mute { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;

        // True from Play on: nothing is heard, so nothing ends it.
        public bool isPlaying { get { return playing; } }

        public void Play()
        {
            playing = true;
        }
    }

    public class Animator : Behaviour
    {
        // Parameter values by name (a trigger is true once set); the state the host last set.
        internal readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        internal string state = "";

        public void SetBool(string name, bool value) { parameters[name] = value; }

        public bool GetBool(string name)
        {
            object value;
            return parameters.TryGetValue(name, out value) && value is bool && (bool)value;
        }

        public void SetTrigger(string name) { parameters[name] = true; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public void SetInteger(string name, int value) { parameters[name] = value; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(state);
        }
    }

    public struct AnimatorStateInfo
    {
        readonly string state;

        internal AnimatorStateInfo(string state)
        {
            this.state = state;
        }

        // The state's name, or its name under a layer ("Base Layer.Idle").
        public bool IsName(string name)
        {
            return state != null && name != null
                && (name == state || name.EndsWith("." + state) || state.EndsWith("." + name));
        }
    }
}
