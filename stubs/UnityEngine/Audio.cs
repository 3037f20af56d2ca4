// Stand-in for the Unity engine (not Unity's code): audio clips and sources. No sound is made.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public AudioClip()
        {
        }

        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    public class AudioSource : Behaviour
    {
        private float _volume = 1f;

        public AudioClip clip { get; set; }
        public bool mute { get; set; }

        // 0..1, as the mixer takes it.
        public float volume
        {
            get { return _volume; }
            set { _volume = Mathf.Clamp01(value); }
        }

        public void Play()
        {
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
        }
    }
}
