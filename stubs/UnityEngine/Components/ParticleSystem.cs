// Stand-in for Unity's ParticleSystem: holds its settings, play state and the particles a caller sets; emits nothing.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Color32 color { get; set; }
        }

        private Particle[] mParticles = new Particle[0];

        public float duration { get; set; } = 5f;
        public float startDelay { get; set; }
        public float startLifetime { get; set; } = 5f;
        public bool isPlaying { get; private set; }

        public int particleCount
        {
            get { return mParticles.Length; }
        }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public int GetParticles(Particle[] pParticles)
        {
            int tCount = System.Math.Min(pParticles.Length, mParticles.Length);
            System.Array.Copy(mParticles, pParticles, tCount);
            return tCount;
        }

        public void SetParticles(Particle[] pParticles, int pSize)
        {
            // Particles set here stay as they are: nothing ages, moves or removes them, unlike in
            // Unity.
            mParticles = new Particle[pSize];
            System.Array.Copy(pParticles, mParticles, pSize);
        }
    }
}
