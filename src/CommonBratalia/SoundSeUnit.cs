/*
 * A sound-effect player that records which SE it started, so SoundManager can tell free units from
 * busy ones. Play restarts the AudioSource without looping, using the effect's clip and volume.
 * Update clears the record once the source has stopped, but checks only on frames whose count is a
 * multiple of 30. Fixed units skip this check, since each plays one dedicated effect and PlaySe
 * does not ask whether they are free in that mode.
 */
using UnityEngine;

namespace CommonBratalia {
    /// <summary>
    /// SE専用の再生ユニット
    /// </summary>
    public class SoundSeUnit : SoundUnit {
        private SoundSeDefine.SE playingSe = SoundSeDefine.SE.None;

        private bool isFix;
        private const int checkIntervalFrameCount = 30;

        public void Setup(bool isFix) {
            this.isFix = isFix;
        }

        public void Play(SoundSeDefine.SoundEffect soundEffect) {
            if (audioSource == null) {
                init();
            }

            playingSe = soundEffect.se;

            audioSource.Stop();
            audioSource.clip = soundEffect.clip;
            audioSource.loop = false;
            audioSource.volume = soundEffect.volume;
            audioSource.Play();
        }


        public bool IsPlaying() {
            return !(playingSe == SoundSeDefine.SE.None);
        }

        void Update() {
            if (isFix) {
                return;
            }
            
            if (playingSe == SoundSeDefine.SE.None) {
                return;
            }
            //処理を重たくしたくないので、30フレームに1回しかチェックしない
            if (Time.frameCount % checkIntervalFrameCount != 0) {
                return;
            }

            if (audioSource.isPlaying == false) {
                //演奏が終わったので、IDを空に
                playingSe = SoundSeDefine.SE.None;
            }
        }
    }
}
