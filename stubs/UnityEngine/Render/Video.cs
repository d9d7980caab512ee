// Stand-in for UnityEngine.Video: a video player prepares and plays its clip against game time, raising its events on later frames; no picture or sound is made.
using System;
using System.Collections.Generic;

namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        // A blank clip, what a missing video asset loads as: it has no frames, so it lasts no time.
        public VideoClip()
        {
        }

        internal double length
        {
            get { return 0d; }
        }
    }

    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        public delegate void ErrorEventHandler(VideoPlayer source, string message);

        public delegate void FrameReadyEventHandler(VideoPlayer source, long frameIdx);

        private readonly Dictionary<ushort, AudioSource> _audioTargets = new Dictionary<ushort, AudioSource>();
        // Playback state: a copy of the player starts stopped.
        [NonSerialized]
        private bool _preparing;
        [NonSerialized]
        private bool _prepared;
        [NonSerialized]
        private bool _playAfterPrepare;
        [NonSerialized]
        private bool _playing;
        [NonSerialized]
        private long _frame = -1;
        [NonSerialized]
        private int _requestFrame;
        [NonSerialized]
        private bool _hooked;
        [NonSerialized]
        private double _time;

        public event EventHandler prepareCompleted;

        public event EventHandler loopPointReached;

        public event ErrorEventHandler errorReceived;

        public event FrameReadyEventHandler frameReady;

        public VideoClip clip { get; set; }

        public bool sendFrameReadyEvents { get; set; }

        // Seconds played of the clip.
        public double time
        {
            get { return _time; }
        }

        public void SetTargetAudioSource(ushort trackIndex, AudioSource source)
        {
            _audioTargets[trackIndex] = source;
        }

        // Preparation ends on a later frame: prepareCompleted then, or errorReceived when there is no clip.
        public void Prepare()
        {
            if (!_prepared && !_preparing)
            {
                _preparing = true;
                _requestFrame = Time.frameCount;
                Hook();
            }
        }

        // Plays from the current time, preparing first if needed; loopPointReached is raised when the clip's end is reached.
        public void Play()
        {
            if (_playing)
            {
                return;
            }
            if (_prepared)
            {
                _playing = true;
                _requestFrame = Time.frameCount;
                Hook();
            }
            else
            {
                _playAfterPrepare = true;
                Prepare();
            }
        }

        // Stops, rewinds and lets go of the prepared clip.
        public void Stop()
        {
            _playing = false;
            _preparing = false;
            _prepared = false;
            _playAfterPrepare = false;
            _time = 0d;
            _frame = -1;
        }

        private void Hook()
        {
            if (!_hooked)
            {
                Engine.FrameUpdated += Step;
                _hooked = true;
            }
        }

        private void Unhook()
        {
            if (_hooked)
            {
                Engine.FrameUpdated -= Step;
                _hooked = false;
            }
        }

        // Called once a frame by the player loop with the game time passed, while preparing or playing;
        // what was asked on a frame happens on a later one.
        private void Step(float deltaTime)
        {
            if (this == null)
            {
                Unhook();
                return;
            }
            if (isActiveAndEnabled && Time.frameCount > _requestFrame)
            {
                Advance(deltaTime);
            }
            if (!_playing && !_preparing)
            {
                Unhook();
            }
        }

        private void Advance(float deltaTime)
        {
            if (_playing)
            {
                _time += deltaTime;
                if (clip == null || _time >= clip.length)
                {
                    _playing = false;
                    _time = 0d;
                    _frame = -1;
                    if (loopPointReached != null)
                    {
                        loopPointReached(this);
                    }
                }
                else
                {
                    _frame++;
                    if (sendFrameReadyEvents && frameReady != null)
                    {
                        frameReady(this, _frame);
                    }
                }
                return;
            }
            if (_preparing)
            {
                _preparing = false;
                if (clip == null)
                {
                    _playAfterPrepare = false;
                    if (errorReceived != null)
                    {
                        errorReceived(this, "VideoPlayer: there is no clip to play.");
                    }
                    return;
                }
                _prepared = true;
                if (_playAfterPrepare)
                {
                    _playAfterPrepare = false;
                    _playing = true;
                    _requestFrame = Time.frameCount;
                }
                if (prepareCompleted != null)
                {
                    prepareCompleted(this);
                }
            }
        }
    }
}
