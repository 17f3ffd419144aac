/*
 * A ScriptableObject asset, loaded from "Sounds/Effect/SeDefine", that lists the clip and volume
 * for each sound effect. SoundManager indexes SoundEffects by the integer value of SE, so the
 * entries must follow the enum order. None is -1 and has no entry.
 */
using System;
using UnityEngine;

namespace CommonBratalia {
    /// <summary>
    /// SEの定義を書いておくScriptableObject
    /// </summary>
    public class SoundSeDefine : ScriptableObject
    {
        [SerializeField] private SoundEffect[] soundEffects;
        public SoundEffect[] SoundEffects {
            get { return soundEffects; }
        }

        public static string GetResourcePath() {
            string assetName = "SeDefine";
            string path = "Sounds/Effect/";
            return path + assetName;
        }


        [Serializable]
        public class SoundEffect {
            /// <summary>
            /// SoundSeUnit stores this value while the effect plays and uses it to report the unit
            /// as busy.
            /// </summary>
            public SE se;
            
            public AudioClip clip;
            public float volume;
        }

        public enum SE {
            None = -1,
            
            Puri01,
            Puri02,
            Puri03,
            
            KirariNormal,
            KirariSmall,

            Pin,
            
            PonConfirm,
            PonCancel,

            Kin,
            Paku,
        }
    }
    
}
