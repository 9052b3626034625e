// Stand-in for the engine's audio types: AudioSource keeps its clip and settings and counts as
// playing from Play until Stop; nothing is heard.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        bool _playing;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }
        public float pitch { get; set; } = 1f;
        public float volume { get; set; } = 1f;

        public bool isPlaying
        {
            get { return _playing; }
        }

        public void Play()
        {
            _playing = true;
        }

        public void Stop()
        {
            _playing = false;
        }
    }

    public class AudioListener : Behaviour
    {
    }

    public class AudioClip : Object
    {
    }
}
