// Stand-in for UnityEngine's ParticleSystem (with its main module) and the legacy ParticleEmitter: they keep their
// play state and settings; no particles are made.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        Color startColor = Color.white;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        // There are no particles to remove.
        public void Clear()
        {
        }

        // Like the engine's, the module is a handle: what is set on it is set on its system.
        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public struct MainModule
        {
            readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public MinMaxGradient startColor
            {
                get { return new MinMaxGradient(system.startColor); }
                set { system.startColor = value.color; }
            }
        }

        public struct MinMaxGradient
        {
            public MinMaxGradient(Color color)
            {
                this.color = color;
            }

            public Color color { get; set; }

            public static implicit operator MinMaxGradient(Color color)
            {
                return new MinMaxGradient(color);
            }
        }
    }

    public class ParticleEmitter : Component
    {
        public bool emit { get; set; } = true;
    }
}
