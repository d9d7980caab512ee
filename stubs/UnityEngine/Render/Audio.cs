// Stand-in for UnityEngine: an audio source, the sound output a video player is pointed at; nothing is heard.
using System;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        private float _volume = 1f;
        // Playback state: a copy of the source starts stopped.
        [NonSerialized]
        private bool _playing;
        [NonSerialized]
        private bool _paused;

        public AudioClip clip { get; set; }

        public bool loop { get; set; }

        public bool mute { get; set; }

        // Kept between 0 and 1, as Unity does.
        public float volume
        {
            get { return _volume; }
            set { _volume = Mathf.Clamp01(value); }
        }

        // From Play until Stop or Pause; nothing is heard, so a clip does not run out by itself.
        public bool isPlaying
        {
            get { return _playing; }
        }

        public void Play()
        {
            _playing = true;
            _paused = false;
        }

        public void Stop()
        {
            _playing = false;
            _paused = false;
        }

        public void Pause()
        {
            if (_playing)
            {
                _playing = false;
                _paused = true;
            }
        }

        public void UnPause()
        {
            if (_paused)
            {
                _playing = true;
                _paused = false;
            }
        }
    }

    public class AudioClip : Object
    {
        // A blank clip, what a missing audio asset loads as: it has no samples, so it lasts no time.
        public AudioClip()
        {
        }

        public float length
        {
            get { return 0f; }
        }
    }
}
