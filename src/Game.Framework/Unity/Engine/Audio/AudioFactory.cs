using System.Collections.Generic;
using UnityEngine;

namespace audio
{
    /// <summary>
    /// 音频工厂: the audio clips kept between screens (beside gameObjectFactory and textureFactory); Dispose
    /// drops them when a battle loads, the kept ones too when forced.
    /// </summary>
    public class AudioFactory
    {
        private static AudioFactory _instance;

        public static AudioFactory Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new AudioFactory();
                }
                return _instance;
            }
        }

        private readonly Dictionary<string, AudioClip> _clips = new Dictionary<string, AudioClip>();
        private readonly HashSet<string> _kept = new HashSet<string>();

        public void Dispose(bool force)
        {
            List<string> names = new List<string>(_clips.Keys);
            foreach (string name in names)
            {
                if (force || !_kept.Contains(name))
                {
                    _clips.Remove(name);
                    _kept.Remove(name);
                }
            }
        }
    }
}
