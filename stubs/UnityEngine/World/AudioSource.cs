// Stand-in for UnityEngine.AudioSource (Unity engine): plain playback state, no sound.
// The clips are blank placeholders with no samples, so a non-looping play ends on the next frame;
// a looping one plays until Stop.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        public float volume = 1f;

        public float pitch = 1f;

        public bool loop;

        public bool mute;

        public bool playOnAwake = true;

        public float time;

        private bool _playing;
        private bool _paused;
        private int _startFrame;

        public void Play()
        {
            _playing = true;
            _paused = false;
            time = 0f;
            _startFrame = Time.frameCount;
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            PlayOneShot(oneShot, 1f);
        }

        public void PlayOneShot(AudioClip oneShot, float volumeScale)
        {
            // A one-shot plays over the source without changing its clip or state.
        }

        public void Stop()
        {
            _playing = false;
            _paused = false;
            time = 0f;
        }

        private void OnEnable()
        {
            if (playOnAwake && clip != null)
            {
                Play();
            }
        }

        private void OnDisable()
        {
            _playing = false;
            _paused = false;
        }

        private void Update()
        {
            if (!_playing || _paused)
            {
                return;
            }
            time += Time.deltaTime * pitch;
            if (!loop && Time.frameCount > _startFrame)
            {
                _playing = false;
                time = 0f;
            }
        }
    }
}
