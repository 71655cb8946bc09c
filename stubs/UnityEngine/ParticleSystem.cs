// Stand-in for UnityEngine.ParticleSystem (keeps the start colour; nothing is emitted or drawn).
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        private MinMaxGradient startColor = new MinMaxGradient(Color.white);

        public MainModule main { get { return new MainModule(this); } }

        public void Emit(int count) { }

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
