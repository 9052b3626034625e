// Stand-in for the engine's audio types: AudioSource keeps its clip and settings; nothing is heard.
// Clips are blank (no length), so a looping source plays from Play until Stop and any other ends
// with the frame it started in.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        bool _playing;
        int _playFrame;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }
        public float pitch { get; set; } = 1f;
        public float volume { get; set; } = 1f;

        public bool isPlaying
        {
            get { return _playing && (loop || _playFrame == Time.frameCount); }
        }

        public void Play()
        {
            _playing = true;
            _playFrame = Time.frameCount;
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
