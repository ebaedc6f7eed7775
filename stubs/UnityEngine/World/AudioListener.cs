// Stand-in for UnityEngine.AudioListener (Unity engine): the global volume.
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class AudioListener : Behaviour
    {
        private static float _volume = 1f;

        static AudioListener()
        {
            Engine.Resetting += () =>
            {
                _volume = 1f;
            };
        }

        public static float volume
        {
            get { return _volume; }
            set { _volume = Mathf.Clamp01(value); }
        }
    }
}
