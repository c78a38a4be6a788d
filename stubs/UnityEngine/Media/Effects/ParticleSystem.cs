// Stand-in for Unity's ParticleSystem (UnityEngine): keeps its play state, simulated time and the
// module settings the game sets. Module structs write through to their system, as in Unity.
namespace UnityEngine
{
    public sealed partial class ParticleSystem : Component
    {
        bool _playing;
        float _time;
        MinMaxCurve _rateOverTime = new MinMaxCurve(10f);
        MinMaxCurve _velocityX;

        public EmissionModule emission { get { return new EmissionModule(this); } }
        public VelocityOverLifetimeModule velocityOverLifetime { get { return new VelocityOverLifetimeModule(this); } }

        /// <summary>
        /// Play sets a flag only: time moves only through Simulate, whereas a playing Unity system
        /// advances each frame.
        /// </summary>
        public void Play() { _playing = true; }
        public void Stop() { _playing = false; }
        /// <summary>
        /// This body is empty, as there are no particles to remove, unlike Unity's Clear.
        /// </summary>
        public void Clear() { }

        /// <summary>
        /// withChildren and fixedTimeStep are ignored here, unlike Unity.
        /// </summary>
        public void Simulate(float t, bool withChildren, bool restart, bool fixedTimeStep)
        {
            if (restart) _time = 0f;
            _time += t;
        }

        public struct MinMaxCurve
        {
            readonly float _min, _max;

            public MinMaxCurve(float constant) { _min = _max = constant; }
            public MinMaxCurve(float min, float max) { _min = min; _max = max; }

            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem _system;
            internal EmissionModule(ParticleSystem system) { _system = system; }

            public MinMaxCurve rateOverTime
            {
                get { return _system._rateOverTime; }
                set { _system._rateOverTime = value; }
            }
        }

        public struct VelocityOverLifetimeModule
        {
            readonly ParticleSystem _system;
            internal VelocityOverLifetimeModule(ParticleSystem system) { _system = system; }

            public MinMaxCurve x
            {
                get { return _system._velocityX; }
                set { _system._velocityX = value; }
            }
        }
    }
}
