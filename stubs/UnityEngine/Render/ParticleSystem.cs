// Stand-in for UnityEngine: a particle system holds its main settings (duration, start delay, start lifetime); it emits nothing.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        // A blank system's timings are unknown: one second long, particles living one second, no delay.
        private float _duration = 1f;
        private float _startDelay;
        private float _startLifetime = 1f;

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public struct MinMaxCurve
        {
            private readonly float _constant;

            public MinMaxCurve(float constant)
            {
                _constant = constant;
            }

            public float constant
            {
                get { return _constant; }
            }

            public static implicit operator MinMaxCurve(float constant)
            {
                return new MinMaxCurve(constant);
            }
        }

        // A view of the system's main settings: reading and writing go to the system itself.
        public struct MainModule
        {
            private readonly ParticleSystem _system;

            internal MainModule(ParticleSystem system)
            {
                _system = system;
            }

            public float duration
            {
                get { return _system._duration; }
            }

            public MinMaxCurve startDelay
            {
                get { return new MinMaxCurve(_system._startDelay); }
                set { _system._startDelay = value.constant; }
            }

            public MinMaxCurve startLifetime
            {
                get { return new MinMaxCurve(_system._startLifetime); }
            }
        }
    }
}
