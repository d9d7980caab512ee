// Stand-in for UnityEngine: an animator keeps its parameters and the state last played; the state's normalized time runs with game time over the clip's length (one second when the clip is unknown). No pose is computed. A state entered by a parameter has its clip's events (ClipEvents).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorCullingMode
    {
        AlwaysAnimate = 0,
    }

    public class AnimationClip : Object
    {
        // A blank clip has no curves to measure: it counts as one second long.
        private readonly float _length = 1f;

        public AnimationClip()
        {
        }

        public float length
        {
            get { return _length; }
        }
    }

    public class RuntimeAnimatorController : Object
    {
        private static readonly AnimationClip[] NoClips = new AnimationClip[0];

        // A blank controller, what a missing controller asset loads as: it holds no clips.
        public RuntimeAnimatorController()
        {
        }

        public virtual AnimationClip[] animationClips
        {
            get { return NoClips; }
        }
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        private readonly Dictionary<string, AnimationClip> _overrides = new Dictionary<string, AnimationClip>();
        private readonly List<string> _order = new List<string>();

        public AnimatorOverrideController()
        {
        }

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        // The clip played for the original clip of that name: its override, else the original.
        public AnimationClip this[string name]
        {
            get
            {
                AnimationClip clip;
                if (_overrides.TryGetValue(name, out clip))
                {
                    return clip;
                }
                foreach (AnimationClip original in BaseClips())
                {
                    if (original != null && original.name == name)
                    {
                        return original;
                    }
                }
                return null;
            }
            set
            {
                if (!_overrides.ContainsKey(name))
                {
                    _order.Add(name);
                }
                _overrides[name] = value;
            }
        }

        // The base controller's clips with their overrides put in, then overrides named after no base clip.
        public override AnimationClip[] animationClips
        {
            get
            {
                List<AnimationClip> clips = new List<AnimationClip>();
                HashSet<string> seen = new HashSet<string>();
                foreach (AnimationClip original in BaseClips())
                {
                    AnimationClip clip = original;
                    if (original != null)
                    {
                        seen.Add(original.name);
                        AnimationClip replacement;
                        if (_overrides.TryGetValue(original.name, out replacement) && replacement != null)
                        {
                            clip = replacement;
                        }
                    }
                    clips.Add(clip);
                }
                foreach (string name in _order)
                {
                    AnimationClip clip = _overrides[name];
                    if (!seen.Contains(name) && clip != null)
                    {
                        clips.Add(clip);
                    }
                }
                return clips.ToArray();
            }
        }

        private AnimationClip[] BaseClips()
        {
            return runtimeAnimatorController != null ? runtimeAnimatorController.animationClips : new AnimationClip[0];
        }
    }

    public struct AnimatorStateInfo
    {
        private readonly string _name;
        private readonly float _normalizedTime;
        private readonly float _length;
        private readonly bool _loop;

        internal AnimatorStateInfo(string name, float normalizedTime, float length, bool loop)
        {
            _name = name;
            _normalizedTime = normalizedTime;
            _length = length;
            _loop = loop;
        }

        // Played time over the state's length: 1 at the end of the first play, more after.
        public float normalizedTime
        {
            get { return _normalizedTime; }
        }

        public bool loop
        {
            get { return _loop; }
        }

        // Seconds the state lasts.
        public float length
        {
            get { return _length; }
        }

        // True for the state's name, alone or behind its layer path ("Base Layer.name").
        public bool IsName(string name)
        {
            if (_name == null || name == null)
            {
                return false;
            }
            return name == _name || name.EndsWith("." + _name, StringComparison.Ordinal);
        }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        private readonly Dictionary<string, bool> _triggers = new Dictionary<string, bool>();
        private string _stateName = string.Empty;
        // The state's normalized time is _anchorNormalized at game time _anchorTime, and runs at _speed from there.
        private float _anchorNormalized;
        private float _anchorTime;
        private float _speed = 1f;

        public Animator()
        {
            _anchorTime = Time.time;
        }

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public AnimatorCullingMode cullingMode { get; set; }

        public float speed
        {
            get { return _speed; }
            set
            {
                Reanchor();
                _speed = value;
            }
        }

        // A blank controller's plainest state machine: a bool turning true, or a trigger, enters the state of its name.
        public void SetBool(string name, bool value)
        {
            bool was = GetBool(name);
            _bools[name] = value;
            if (value && !was)
            {
                ClipEvents.Played(this, name, StateLength(name), () => true);
            }
        }

        public bool GetBool(string name)
        {
            bool value;
            return _bools.TryGetValue(name, out value) && value;
        }

        // No state machine runs here to consume it: the trigger stays set. It enters the state of its name (see SetBool).
        public void SetTrigger(string name)
        {
            _triggers[name] = true;
            ClipEvents.Played(this, name, StateLength(name), () => true);
        }

        // Goes to the state at that normalized time; negative infinity keeps the time if it is the state already playing, else starts it at 0.
        public void Play(string stateName, int layer, float normalizedTime)
        {
            float start = normalizedTime;
            if (float.IsNegativeInfinity(normalizedTime))
            {
                start = stateName == _stateName ? CurrentNormalizedTime() : 0f;
            }
            _stateName = stateName;
            _anchorNormalized = start;
            _anchorTime = Time.time;
        }

        // Without poses to blend, a cross-fade goes straight to the state; it enters the state afresh,
        // at the offset given or else at 0, even when that state is the one playing.
        public void CrossFade(string stateName, float normalizedTransitionDuration)
        {
            CrossFade(stateName, normalizedTransitionDuration, -1, float.NegativeInfinity);
        }

        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset)
        {
            Play(stateName, layer, float.IsNegativeInfinity(normalizedTimeOffset) ? 0f : normalizedTimeOffset);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(_stateName, CurrentNormalizedTime(), StateLength(_stateName), false);
        }

        private float CurrentNormalizedTime()
        {
            return _anchorNormalized + (Time.time - _anchorTime) * _speed / StateLength(_stateName);
        }

        private void Reanchor()
        {
            _anchorNormalized = CurrentNormalizedTime();
            _anchorTime = Time.time;
        }

        // The length of the clip named after the state in the controller, else one second.
        private float StateLength(string stateName)
        {
            AnimatorOverrideController overrides = runtimeAnimatorController as AnimatorOverrideController;
            if (overrides != null)
            {
                AnimationClip clip = overrides[stateName];
                if (clip != null && clip.length > 0f)
                {
                    return clip.length;
                }
            }
            if (runtimeAnimatorController != null)
            {
                foreach (AnimationClip clip in runtimeAnimatorController.animationClips)
                {
                    if (clip != null && clip.name == stateName && clip.length > 0f)
                    {
                        return clip.length;
                    }
                }
            }
            return 1f;
        }
    }
}
