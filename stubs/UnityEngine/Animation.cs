// Stand-in for the engine's legacy Animation and AnimationState. There are no clips (missing
// art): a state is made on demand for any name and keeps the values set on it. Clips count as
// zero length, so a played state stays playing only when it wraps (Loop, ClampForever) until
// stopped; other wrap modes are finished at once.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animation : Behaviour
    {
        readonly List<AnimationState> _states = new List<AnimationState>();

        public bool playAutomatically { get; set; } = true;

        public AnimationState this[string name]
        {
            get
            {
                AnimationState state = Find(name);
                if (state == null)
                {
                    state = new AnimationState(name);
                    _states.Add(state);
                }
                return state;
            }
        }

        AnimationState Find(string name)
        {
            foreach (AnimationState state in _states)
            {
                if (state._name == name)
                {
                    return state;
                }
            }
            return null;
        }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState state in _states)
                {
                    if (state.Playing)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public bool IsPlaying(string name)
        {
            AnimationState state = Find(name);
            return state != null && state.Playing;
        }

        // Plays the first state there is; without any there is no default clip to play.
        public bool Play()
        {
            if (_states.Count == 0)
            {
                return false;
            }
            return Play(_states[0]._name);
        }

        /// <summary>
        /// Returns true for any name, since the indexer makes the state; the engine returns false
        /// when there is no clip of that name.
        /// </summary>
        public bool Play(string animation)
        {
            AnimationState state = this[animation];
            foreach (AnimationState other in _states)
            {
                if (other != state && other.layer == state.layer)
                {
                    other.enabled = false;
                }
            }
            state.enabled = true;
            state.weight = 1f;
            state.normalizedTime = 0f;
            return true;
        }

        public void Stop()
        {
            foreach (AnimationState state in _states)
            {
                state.enabled = false;
                state.normalizedTime = 0f;
            }
        }

        public void Rewind()
        {
            foreach (AnimationState state in _states)
            {
                state.normalizedTime = 0f;
            }
        }

        /// <summary>
        /// Does nothing here; the engine keeps the playback of the layer's states in step.
        /// </summary>
        public void SyncLayer(int layer)
        {
        }

        /// <summary>
        /// fadeLength is ignored: the new state gets full weight and the others stop at once, where
        /// the engine fades over fadeLength seconds.
        /// </summary>
        public void CrossFade(string animation, float fadeLength, PlayMode mode)
        {
            AnimationState state = this[animation];
            foreach (AnimationState other in _states)
            {
                if (other != state && (mode == PlayMode.StopAll || other.layer == state.layer))
                {
                    other.enabled = false;
                }
            }
            state.enabled = true;
            state.weight = 1f;
            state.normalizedTime = 0f;
        }

        /// <summary>
        /// fadeLength is ignored here too: the weight jumps to targetWeight at once instead of
        /// fading.
        /// </summary>
        public void Blend(string animation, float targetWeight, float fadeLength)
        {
            AnimationState state = this[animation];
            state.enabled = true;
            state.weight = targetWeight;
        }
    }

    public class AnimationState
    {
        internal readonly string _name;

        internal AnimationState(string name)
        {
            _name = name;
        }

        public bool enabled { get; set; }
        public int layer { get; set; }
        public AnimationBlendMode blendMode { get; set; }
        public WrapMode wrapMode { get; set; }
        public float weight { get; set; }
        public float speed { get; set; } = 1f;
        public float normalizedTime { get; set; }

        /// <summary>
        /// Does nothing here; in the engine it limits the state to that transform and its children.
        /// </summary>
        public void AddMixingTransform(Transform mix)
        {
        }

        internal bool Playing
        {
            get { return enabled && (wrapMode == WrapMode.Loop || wrapMode == WrapMode.ClampForever); }
        }
    }
}
