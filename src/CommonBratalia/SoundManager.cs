/*
 * Plays BGM and sound effects from a GameObject created on the first read of Instance. Setup adds
 * one unit for BGM and a pool of SE units, up to 16, sized from the SoundSeDefine asset loaded
 * from Resources. With fewer than 16 effects, each effect gets its own unit by index. Otherwise
 * PlaySe takes a free unit or reuses the oldest one, and keeps the list ordered from most recently
 * to least recently started.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;


namespace CommonBratalia {
    public class SoundManager : MonoBehaviour {
        private static SoundManager instance;
        
        private List<SoundSeUnit> seUnits = new List<SoundSeUnit>();
        private GameObject bgmUnitsObj, seUnitsObj;
        private SoundUnit bgmUnit;
        /// <summary>
        /// PlaySe indexes this array by the SE enum value, so entry n must hold the effect for
        /// value n.
        /// </summary>
        private SoundSeDefine.SoundEffect[] soundEffects;
        private const int SeUnitCount = 16;
        private bool isFixSe;
        public static SoundManager Instance {
            get {
                if (instance == null) {
                    var obj = new GameObject("SoundManager");
                    // The object survives scene loads, so the same units are used in every scene.
                    DontDestroyOnLoad(obj);
                    instance = obj.AddComponent<SoundManager>();
                    instance.setupComponent();
                }
                return instance;
            }
        }

        private void setupComponent() {
            bgmUnitsObj = new GameObject("BgmUnits");
            bgmUnitsObj.transform.SetParent(transform);
            
            seUnitsObj = new GameObject("SeUnits");
            seUnitsObj.transform.SetParent(transform);
            
            bgmUnit = bgmUnitsObj.AddComponent<SoundUnit>();
            setUpSe();
        }

        private void setUpSe() {
            seUnits.Clear();
            var resourcePath = SoundSeDefine.GetResourcePath();
            
            var se = Resources.Load(resourcePath) as SoundSeDefine;
            soundEffects = se.SoundEffects;

            int unitMaxCount = SeUnitCount;
            isFixSe = false;
            
            // Example: with 10 effects defined, 10 units are made and isFixSe is true, so unit i
            // plays only effect i; with 20 effects, the 16 units are shared.
            if (soundEffects.Length < unitMaxCount) {
                unitMaxCount = soundEffects.Length;
                isFixSe = true;
            }

            for (int i = 0; i < unitMaxCount; i++) {
                // Every SE unit is a component on the same seUnitsObj, and each adds its own
                // AudioSource the first time it plays.
                var unit = seUnitsObj.AddComponent<SoundSeUnit>();
                unit.Setup(isFixSe);
                seUnits.Add(unit);
            }
        }

        public void PlaySe(SoundSeDefine.SE se) {
            var soundEf = soundEffects[(int)se];
            if (isFixSe) {
                seUnits[(int) se].Play(soundEf);
                return;
            }
            
            //再生中でないユニットを見つける
            var freeUnit = seUnits.Where(u => !u.IsPlaying()).FirstOrDefault();
            if (freeUnit != null) {
                //再生中ではないので、鳴らせる
                //リストの末尾から先頭へ移動
                //再生順を古い鳴らす順にしておきたいので
                seUnits.Remove(freeUnit);
                seUnits.Insert(0, freeUnit);

                freeUnit.Play(soundEf);
            }
            else {
                //再生中だったので、一番遅く鳴らしたSEを止めて鳴らす
                // It moves to the front as well, so the next one cut is the next oldest.
                var oldestUnit = seUnits.Last();
                seUnits.Remove(oldestUnit);
                seUnits.Insert(0, oldestUnit);
                oldestUnit.Play(soundEf);
            }

        }

        /// <summary>
        /// BGMを再生する
        /// </summary>
        /// <param name="resourceName">SoundBgmDefine.○○.つけなくていいです</param>
        /// <param name="isRepeat"></param>
        /// <param name="volume"></param>
        public void PlayBgm(string resourceName, bool isRepeat, float volume = 1f) {
            // resourceName is only the file name; the BGM folder prefix is added here.
            string resourcePath = SoundBgmDefine.GetResourcePath(resourceName);
            var clip = Resources.Load(resourcePath) as AudioClip;
            
            bgmUnit.Play(clip, isRepeat, volume);
        }


    }
}
