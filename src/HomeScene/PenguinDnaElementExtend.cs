/*
 * Writes every field of a PenguinDnaElement to the Unity console in one multi-line message, for
 * PenguinData.DebugLog.
 */
using UnityEngine;
using CommonBratalia;

namespace HomeScene
{
    /// <summary>
    /// PenguinDnaElement (クラス)拡張
    /// </summary>
    public static class PenguinDnaElementExtend
    {
        /// <summary>
        /// ペンギンのDNAデータをデバッグ表示する
        /// </summary>
        public static void DebugLog(this PenguinDnaElement self)
        {
            // Colours print through Color's own ToString, so each one appears as an RGBA tuple.
            Debug.Log("eggColor:" + self.EggBodyColor
                      + "\nchildColor:" + self.ChildBodyColor
                      + "\nadultColor:" + self.AdultBodyColor
                      + "\nshaderType:" + self.ShaderType
                      + "\nbodyScale:" + self.BodyScale
                      + "\nproductType:" + self.ProductType
                      + "\nproductionAmount:" + self.ProductAmount
                      + "\nhiddenType:" + self.HiddenType
                      + "\ndurationToChild:" + self.DurationToChild
                      + "\ndurationToAdult:" + self.DurationToAdult
                      + "\ndurationToDie:" + self.DurationToDie
                      + "\n"
                     );
        }
    }
}
