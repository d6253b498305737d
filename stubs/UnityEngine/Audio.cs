// Stand-in for Unity's AudioClip and AudioSource: no sound is made; a sound that plays prints one
// line "sound: <clip name>".
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        private float _length;

        internal float Length => _length;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, _length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;

        private bool _playing;
        private float _end;

        // A clip that does not loop stops after its length (in real time).
        public bool isPlaying => _playing && CanPlay && (loop || Time.realtimeSinceStartup < _end);

        private bool CanPlay => enabled && gameObject.activeInHierarchy;

        public void Play()
        {
            if (!CanPlay || clip == null) return;
            Console.WriteLine("sound: " + clip.name);
            _playing = true;
            _end = Time.realtimeSinceStartup + clip.Length;
        }

        public void Stop() => _playing = false;

        public void PlayOneShot(AudioClip clip)
        {
            if (CanPlay && clip != null) Console.WriteLine("sound: " + clip.name);
        }

        private void OnDisable() => _playing = false;
    }
}
