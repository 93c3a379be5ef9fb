/*
 * Plays named clips on three sources: background on this object's own AudioSource, effects and UI
 * on two assigned sources. OnInit loads every clip under the Resources Sound folder into a
 * name-keyed dictionary, which PlaySound and StartPlay index directly, so an unknown name throws
 * KeyNotFoundException. StartPlay and EndPlay pair up for a looping UI sound.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;

namespace MilkTea
{
    public class SoundManager : Manager<SoundManager>
    {
        public enum SoundType
        {
            Back,
            Effect,
            UI
        }
        private AudioSource audioSource;
        
        public AudioSource effectSource;
        public AudioSource UISource;
        private Dictionary<string, AudioClip> audioClips = new Dictionary<string, AudioClip>();

        protected override async Task OnInit()
        {
            // ToDictionary throws if two clips share a name.
            audioClips = Resources.LoadAll<AudioClip>("Sound/").ToDictionary(a => a.name, a => a);
            audioSource = GetComponent<AudioSource>();
        }

        public void PlaySound(string clipName, SoundType soundType = SoundType.Effect)
        {
            switch (soundType)
            {
                case SoundType.Back:

                    audioSource.clip = audioClips[clipName];
                    audioSource.Play();

                    break;
                case SoundType.Effect:
                    // Effect and UI sources are stopped before the clip is swapped, so a new sound
                    // cuts off the previous one on that source instead of overlapping it.
                    if (effectSource.isPlaying)
                    {
                        effectSource.Stop();
                    }
                    effectSource.clip = audioClips[clipName];
                    effectSource.Play();
                    break;
                case SoundType.UI:
                    if (UISource.isPlaying)
                    {
                        UISource.Stop();
                    }
                    UISource.clip = audioClips[clipName];
                    UISource.Play();
                    break;
            }
        }
        /// <summary>
        /// Loops a clip on the UI source, and calling again with the same name leaves playback
        /// running; a stopped source starts again. UISource must already have a clip, or reading
        /// its name throws.
        /// </summary>
        public void StartPlay(string clipName)
        {
            if (UISource.clip.name != clipName || !UISource.isPlaying)
            {
                if (UISource.isPlaying)
                {
                    UISource.Stop();
                }
                UISource.clip = audioClips[clipName];
                UISource.loop = true;
                UISource.Play();
            }
        }
        public void EndPlay()
        {
            UISource.Stop();
            // Clearing loop makes later PlaySound calls on the UI source play once instead of
            // repeating.
            UISource.loop = false;
        }
    }
}
