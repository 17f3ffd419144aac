using UnityEngine;

namespace HomeScene
{
    /// <summary>
    /// ペンギン感情ベース
    /// 感情別のスプライトを含む
    /// </summary>
    public class PenguinEmotionBase : SingletonMonoBehaviour<PenguinEmotionBase>
    {
        [SerializeField]
        Sprite[] emotionSprites;

        /// <summary>
        /// 感情に応じたスプライトを返す
        /// </summary>
        /// <param name="penEmo">Pen emo.</param>
        public Sprite GetSprite(PenguinEmotion.Type penEmo)
        {
            // Array must have one sprite per PenguinEmotion.Type, in enum order.
            return emotionSprites[(int)penEmo];
        }
    }
}
