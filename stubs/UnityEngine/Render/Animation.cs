// Stand-in for UnityEngine: the legacy animation component keeps a state per clip name played; a state's time runs with game time while it plays and it stops at the clip's end (one second when the clip is unknown), where the clip's events come (ClipEvents).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public class AnimationState
    {
        private readonly float _length;
        private bool _playing;
        // The state's time is _anchorValue at game time _anchorTime while playing.
        private float _anchorValue;
        private float _anchorTime;

        internal AnimationState(float length)
        {
            _length = length;
        }

        internal float Length
        {
            get { return _length; }
        }

        public float time
        {
            get
            {
                Advance();
                return _anchorValue;
            }
            set
            {
                Advance();
                _anchorValue = value;
                _anchorTime = Time.time;
            }
        }

        internal void Start()
        {
            Advance();
            if (!_playing && _anchorValue >= _length)
            {
                _anchorValue = 0f;
            }
            _playing = true;
            _anchorTime = Time.time;
        }

        internal void Stop(bool rewind)
        {
            Advance();
            _playing = false;
            if (rewind)
            {
                _anchorValue = 0f;
            }
        }

        // Brings the time up to now; a state that reaches its end stops there and rewinds, as a clip that plays once does.
        private void Advance()
        {
            if (!_playing)
            {
                return;
            }
            float now = Time.time;
            _anchorValue += now - _anchorTime;
            _anchorTime = now;
            if (_anchorValue >= _length)
            {
                _playing = false;
                _anchorValue = 0f;
            }
        }
    }

    public class Animation : Behaviour
    {
        private readonly Dictionary<string, AnimationState> _states = new Dictionary<string, AnimationState>();
        // Counts the plays and stops: a clip's events come only if nothing was played or stopped after it.
        private int _plays;

        // The state of the clip of that name, or null for a clip this component has never played.
        public AnimationState this[string name]
        {
            get
            {
                AnimationState state;
                return name != null && _states.TryGetValue(name, out state) ? state : null;
            }
        }

        // Plays the clip of that name and stops the others.
        public bool Play(string animation)
        {
            if (animation == null)
            {
                return false;
            }
            AnimationState state;
            if (!_states.TryGetValue(animation, out state))
            {
                state = new AnimationState(1f);
                _states[animation] = state;
            }
            foreach (KeyValuePair<string, AnimationState> pair in _states)
            {
                if (pair.Value != state)
                {
                    pair.Value.Stop(false);
                }
            }
            state.Start();
            int play = ++_plays;
            ClipEvents.Played(this, animation, state.Length, () => play == _plays);
            return true;
        }

        // Without poses to blend, a cross-fade is a play.
        public void CrossFade(string animation, float fadeLength)
        {
            Play(animation);
        }

        // Stops every state and rewinds it.
        public void Stop()
        {
            _plays++;
            foreach (AnimationState state in _states.Values)
            {
                state.Stop(true);
            }
        }
    }
}
