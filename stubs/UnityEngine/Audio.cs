// Stand-in for the Unity engine: AudioClip, AudioSource and AudioListener (no sound; only timing).
namespace UnityEngine
{
    /// <summary>
    /// Audio sources only time their clip against Time.clock; unlike Unity, they play no sound.
    /// </summary>
    public class AudioClip : Object
    {
        public AudioClip(string name, float length) { this.name = name; this.length = length; }

        public float length { get; }
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] float m_Volume = 1;
        [SerializeField] bool m_Loop;
        bool playing;
        double startedAt;

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public float volume { get => m_Volume; set => m_Volume = value; }
        public bool loop { get => m_Loop; set => m_Loop = value; }

        public bool isPlaying => playing && clip != null && (loop || Time.clock < startedAt + clip.length);

        public void Play() { playing = true; startedAt = Time.clock; }
        public void Stop() => playing = false;
        public void Pause() => playing = false;
    }

    public class AudioListener : Behaviour { }
}
