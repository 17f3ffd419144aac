/*
 * Base player that adds an AudioSource to its GameObject on first play. Each play stops whatever
 * was playing and starts the new clip with the given looping and volume. Units on one shared
 * GameObject each add their own AudioSource.
 */
using UnityEngine;

namespace CommonBratalia {
    /// <summary>
    /// SE・BGM共通の鳴らすユニット
    /// </summary>
    public class SoundUnit : MonoBehaviour
    {
        protected AudioSource audioSource;

        protected void init() {
            audioSource = gameObject.
                AddComponent<AudioSource>();
        }

        public void Play(
            AudioClip clip, 
            bool isRepeat, 
            float volume
        ) {
            if (audioSource == null) {
                init();
            }
            
            audioSource.Stop();

            audioSource.clip = clip;
            audioSource.loop = isRepeat;
            audioSource.volume = volume;
            
            audioSource.Play();
        }
    }
}
