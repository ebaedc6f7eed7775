using System.Collections;
using System.Collections.Generic;
using GameDefine;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Plays the clips named in AudioDefine: music from Resources "Music/", sounds from "Sound/".
    /// It is not a MonoBehaviour, so it plays through AudioSources on a GameObject of its own that
    /// outlives scene loads: one for music, one shared by the one-shot sounds, one loop channel,
    /// and one per sound played with a reference, kept until StopAllSoundWithRef.
    /// </summary>
    public class AudioManager
    {
        private readonly GameObject audioObject;
        private readonly AudioSource musicSource;
        private readonly AudioSource soundSource;
        private readonly AudioSource loopSource;
        private readonly List<AudioSource> soundsWithRef = new List<AudioSource>();

        private bool isSoundMuted;

        public AudioManager()
        {
            audioObject = new GameObject("AudioManager");
            Object.DontDestroyOnLoad(audioObject);

            musicSource = audioObject.AddComponent<AudioSource>();
            soundSource = audioObject.AddComponent<AudioSource>();
            loopSource = audioObject.AddComponent<AudioSource>();
            loopSource.loop = true;
        }

        public static implicit operator bool(AudioManager audioManager)
        {
            return audioManager != null;
        }

        /// <summary>
        /// Returns the source the sound plays on, so the caller can change its volume. A null or
        /// empty name plays nothing.
        /// </summary>
        public AudioSource PlaySound(string clipName)
        {
            if (!string.IsNullOrEmpty(clipName))
            {
                soundSource.PlayOneShot(LoadClip(AudioDefine.PATH_SOUND, clipName));
            }
            return soundSource;
        }

        public void ChangeAudioVolume(AudioSource source, float volume)
        {
            source.volume = volume;
        }

        public void PlaySoundWithRef(string clipName)
        {
            AudioSource source = audioObject.AddComponent<AudioSource>();
            source.mute = isSoundMuted;
            source.clip = LoadClip(AudioDefine.PATH_SOUND, clipName);
            source.Play();
            soundsWithRef.Add(source);
        }

        public void StopAllSoundWithRef()
        {
            foreach (AudioSource source in soundsWithRef)
            {
                source.Stop();
                Object.Destroy(source);
            }
            soundsWithRef.Clear();
        }

        public void PlayLoopSound(string clipName)
        {
            loopSource.clip = LoadClip(AudioDefine.PATH_SOUND, clipName);
            loopSource.Play();
        }

        public void StopLoopSound()
        {
            loopSource.Stop();
        }

        public void PlayMusic(string musicName, bool isLoop = true)
        {
            musicSource.clip = LoadClip(AudioDefine.PATH_MUSIC, musicName);
            musicSource.loop = isLoop;
            musicSource.volume = 1f;
            musicSource.Play();
        }

        public void StopMusic()
        {
            musicSource.Stop();
        }

        /// <summary>
        /// Lowers the music volume by rate every frame, then stops the music. The caller runs it as
        /// a coroutine.
        /// </summary>
        public IEnumerator FadeOutMusic(float rate)
        {
            while (musicSource.volume > 0f)
            {
                musicSource.volume = Mathf.Max(0f, musicSource.volume - rate);
                yield return null;
            }
            musicSource.Stop();
        }

        public void MuteMusicAudio(bool isMute)
        {
            musicSource.mute = isMute;
        }

        public void MuteSoundAudio(bool isMute)
        {
            isSoundMuted = isMute;
            soundSource.mute = isMute;
            foreach (AudioSource source in soundsWithRef)
            {
                source.mute = isMute;
            }
        }

        public void MuteLoopEffectAudio(bool isMute)
        {
            loopSource.mute = isMute;
        }

        private static AudioClip LoadClip(string folder, string clipName)
        {
            return Resources.Load<AudioClip>(folder + clipName);
        }
    }
}
