// Stand-in for Unity's AudioClip, AudioSource and AudioListener: hold their settings and play state; sound nothing.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;

        // True from Play or PlayOneShot until Stop or Pause (a clip-less source does not Play).
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
        }

        public void PlayDelayed(float pDelay)
        {
            Play();
        }

        public void PlayOneShot(AudioClip pClip, float pVolumeScale = 1f)
        {
            isPlaying = isPlaying || pClip != null;
        }

        public void Pause()
        {
            isPlaying = false;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }
}
