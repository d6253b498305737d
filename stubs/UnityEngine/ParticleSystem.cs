// Stand-in for Unity's ParticleSystem (nothing is drawn: it keeps the play, stop and alive times
// from the host-set duration, loop and startLifetime) and Sprite (an empty asset).
namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class ParticleSystem : Component
    {
        public float duration = 5f;
        public bool loop;
        public float startLifetime = 1f;
        public bool playOnAwake = true;

        private bool _playing;
        private float _start;
        private float _stoppedAt = float.NegativeInfinity;

        // When emission ends: never while looping, after the duration otherwise, or when stopped.
        private float EmissionEnd => !_playing ? _stoppedAt : loop ? float.PositiveInfinity : _start + duration;

        public bool isPlaying => Time.time < EmissionEnd;

        public void Play()
        {
            foreach (var system in Systems(true))
            {
                system._playing = true;
                system._start = Time.time;
            }
        }

        public void Stop(bool withChildren = true)
        {
            foreach (var system in Systems(withChildren))
            {
                system._stoppedAt = System.Math.Min(Time.time, system.EmissionEnd);
                system._playing = false;
            }
        }

        // Alive while emitting or while the last particles emitted can still live.
        public bool IsAlive(bool withChildren = true)
        {
            foreach (var system in Systems(withChildren))
                if (Time.time < system.EmissionEnd + system.startLifetime) return true;
            return false;
        }

        private ParticleSystem[] Systems(bool withChildren)
        {
            return withChildren ? gameObject.GetComponentsInChildren<ParticleSystem>() : new[] { this };
        }

        private void OnEnable()
        {
            if (playOnAwake) Play();
        }

        private void OnDisable()
        {
            _playing = false;
            _stoppedAt = float.NegativeInfinity;
        }
    }
}
