using UnityEngine;

namespace HomeScene
{
    /// <summary>
    /// Holds shader kinds and material slot numbers shared by penguin scripts.
    /// </summary>
    public class PenguinDnaSetting
    {
        /// <summary>
        /// シェーダーの種類
        /// </summary>
        public enum ShaderType
        {
            /// <summary>
            /// Values index PenguinMatHolder's material array, so they must match its order.
            /// </summary>
            Standard = 0,
            Toon01 = 1,
        }

        /// <summary>
        /// 卵のマテリアルの実質序数
        /// </summary>
        public const int MatNumEgg = 0;

        /// <summary>
        /// ボディのマテリアルの実質序数
        /// </summary>
        public const int MatNumBody = 1;
    }
}
