// Stand-in for UnityEngine.ParticleSystem (counts emitted particles over their lifetime; nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        private MinMaxGradient startColor = new MinMaxGradient(Color.white);
        private float startLifetime = 5f;
        private List<float> deathTimes = new List<float>();

        public MainModule main { get { return new MainModule(this); } }

        public int particleCount
        {
            get { deathTimes.RemoveAll(t => t <= Time.time); return deathTimes.Count; }
        }

        public void Emit(int count)
        {
            for (int i = 0; i < count; i++)
                deathTimes.Add(Time.time + startLifetime);
        }

        // A view of the system's settings: setting through it changes the system.
        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public MinMaxGradient startColor
            {
                get { return system.startColor; }
                set { system.startColor = value; }
            }
        }

        public struct MinMaxGradient
        {
            public Color color;

            public MinMaxGradient(Color color)
            {
                this.color = color;
            }

            public static implicit operator MinMaxGradient(Color color)
            {
                return new MinMaxGradient(color);
            }
        }
    }
}
