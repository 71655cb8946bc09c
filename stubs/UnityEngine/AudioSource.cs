// Stand-in for UnityEngine.AudioSource (keeps the playing state; no sound is made, so a sound plays until stopped).
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public bool loop;
        public bool mute;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }
}
