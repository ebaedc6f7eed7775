// Stand-in for UnityEngine.ParticleSystem (Unity engine): no particles, only the play timeline.
// A system emits for `duration` seconds, and the last particles live on for
// `startLifetime` seconds after emission ends; IsAlive() is true until then. With `playOnAwake` it
// starts whenever its object becomes active. Time is scaled game time.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public float duration = 1f;

        public float startLifetime = 1f;

        public bool playOnAwake = true;

        private bool _emitting;
        private bool _hasParticles;
        private float _emitTime;
        private float _lastParticleAge;

        public void Play()
        {
            if (_emitting)
            {
                return;
            }
            _emitting = true;
            _hasParticles = true;
            _emitTime = 0f;
            _lastParticleAge = 0f;
        }

        public bool IsAlive()
        {
            return IsAlive(true);
        }

        public bool IsAlive(bool withChildren)
        {
            if (_emitting || _hasParticles)
            {
                return true;
            }
            if (withChildren)
            {
                foreach (ParticleSystem child in GetComponentsInChildren<ParticleSystem>())
                {
                    if (!ReferenceEquals(child, this) && child.IsAlive(false))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private void OnEnable()
        {
            if (playOnAwake)
            {
                _emitting = false;
                Play();
            }
        }

        private void Update()
        {
            float dt = Time.deltaTime;
            if (_emitting)
            {
                _emitTime += dt;
                if (_emitTime >= duration)
                {
                    _emitting = false;
                    _lastParticleAge = _emitTime - duration;
                }
                return;
            }
            if (_hasParticles)
            {
                _lastParticleAge += dt;
                if (_lastParticleAge >= startLifetime)
                {
                    _hasParticles = false;
                }
            }
        }
    }
}
