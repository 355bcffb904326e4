// Stands in for UnityEngine.ParticleSystem (draws nothing; keeps its flags).
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public float duration { get { return 1f; } }
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }
}
