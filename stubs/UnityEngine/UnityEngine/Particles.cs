// Stand-in for UnityEngine.ParticleSystem and its modules: settings are held, no particle is simulated.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        private bool m_Loop = true;
        private bool m_PlayOnAwake = true;
        private float m_RateOverTime = 10f;
        private float m_NoiseStrength = 1f;

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public NoiseModule noise => new NoiseModule(this);

        public void Play(bool withChildren = true)
        {
        }

        public void Stop(bool withChildren = true)
        {
        }

        public void Pause(bool withChildren = true)
        {
        }

        public void Clear(bool withChildren = true)
        {
        }

        public void Emit(int count)
        {
        }

        public void Emit(EmitParams emitParams, int count)
        {
        }

        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant)
            {
                this.constant = constant;
            }

            public float constant { get; set; }

            public float constantMax
            {
                get { return constant; }
                set { constant = value; }
            }

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        public struct MainModule
        {
            private readonly ParticleSystem m_System;

            internal MainModule(ParticleSystem system)
            {
                m_System = system;
            }

            public bool loop
            {
                get { return m_System.m_Loop; }
                set { m_System.m_Loop = value; }
            }

            public bool playOnAwake
            {
                get { return m_System.m_PlayOnAwake; }
                set { m_System.m_PlayOnAwake = value; }
            }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem m_System;

            internal EmissionModule(ParticleSystem system)
            {
                m_System = system;
            }

            public MinMaxCurve rateOverTime
            {
                get { return new MinMaxCurve(m_System.m_RateOverTime); }
                set { m_System.m_RateOverTime = value.constantMax; }
            }

            public MinMaxCurve rate
            {
                get { return rateOverTime; }
                set { rateOverTime = value; }
            }
        }

        public struct NoiseModule
        {
            private readonly ParticleSystem m_System;

            internal NoiseModule(ParticleSystem system)
            {
                m_System = system;
            }

            public MinMaxCurve strength
            {
                get { return new MinMaxCurve(m_System.m_NoiseStrength); }
                set { m_System.m_NoiseStrength = value.constantMax; }
            }
        }

        public struct EmitParams
        {
            public Vector3 position { get; set; }
            public Vector3 rotation3D { get; set; }
        }
    }

    public sealed class ParticleSystemRenderer : Renderer
    {
    }
}
