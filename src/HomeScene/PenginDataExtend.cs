/*
 * Converts a PenguinData between its saved form (time strings and a flat float array) and typed
 * values. CreatedTime and MealGetTime read the strings that InitCreatedTimeStr writes through
 * TimeManager. InitDnaElement packs a PenguinDnaElement into DnaFloatList in the
 * PenguinDnaElement.Def order, and RestoreDnaElement unpacks it in the same order, so the two must
 * change together. The DNA should be written before it is restored, because a fresh PenguinData
 * holds only zeros. DebugLog prints the record and then its decoded DNA.
 */
using UnityEngine;
using CommonBratalia;

namespace HomeScene
{
    /// <summary>
    /// ペンギンデータ拡張
    /// </summary>
    public static class PenginDataExtend
    {
        /// <summary>生成時刻</summary>
        public static System.DateTime CreatedTime(this PenguinData self)
        {
            // InitCreatedTimeStr writes this string with TimeManager.ToStringForSave, and it is
            // read back here with the matching ToDateTime.
            return TimeManager.Instance.ToDateTime(self.CreatedTimeStr);
        }

        /// <summary>エサやり時刻取得</summary>
        public static System.DateTime MealGetTime(this PenguinData self)
        {
            return TimeManager.Instance.ToDateTime(self.MealGetTimeStr);
        }

        /// <summary>
        /// ペンギンのDNAデータを返す
        /// </summary>
        public static PenguinDnaElement RestoreDnaElement(this PenguinData self)
        {
            // Indices 0–16 follow the PenguinDnaElement.Def order that InitDnaElement writes, so
            // DnaFloatList needs at least Def.Num (17) entries. Each colour takes three slots for
            // r, g and b, and alpha is left at the Color constructor's default.
            var eggBodyColor = new Color(self.DnaFloatList[0], self.DnaFloatList[1], self.DnaFloatList[2]);
            var childBodyColor = new Color(self.DnaFloatList[3], self.DnaFloatList[4], self.DnaFloatList[5]);
            var adultBodyColor = new Color(self.DnaFloatList[6], self.DnaFloatList[7], self.DnaFloatList[8]);
            // Enum values are stored as whole floats and cast back through int; for example, 1f
            // becomes ShaderType.Toon01.
            var shaderType = (PenguinDnaSetting.ShaderType)(int)self.DnaFloatList[9];
            var bodyScale = self.DnaFloatList[10];
            var productType = (Product.ProductType)(int)self.DnaFloatList[11];
            // The int cast truncates, but InitDnaElement only stores an int here, so the value
            // comes back unchanged.
            var productionAmount = (int)self.DnaFloatList[12];
            var hiddenType = (Penguin.HiddenType)(int)self.DnaFloatList[13];
            var durationToChild = self.DnaFloatList[14];
            var durationToAdult = self.DnaFloatList[15];
            var durationToDie = self.DnaFloatList[16];

            var dnaElement = new PenguinDnaElement(eggBodyColor, childBodyColor, adultBodyColor, shaderType, bodyScale,
                                                     productType, productionAmount, hiddenType, durationToChild, durationToAdult, durationToDie);
            return dnaElement;
        }

        /// <summary>
        /// 生成時刻とエサやり時刻を初期化する
        /// </summary>
        /// <param name="self">Self.</param>
        public static void InitCreatedTimeStr(this PenguinData self)
        {
            var now = TimeManager.Instance.Now();
            // The last meal starts HomeSetting.Min60 minutes before the creation time, not at the
            // creation time itself.
            var ago = now.AddMinutes(-HomeSetting.Min60);
            var nowStr = TimeManager.Instance.ToStringForSave(now);
            var agoStr = TimeManager.Instance.ToStringForSave(ago);
            self.CreatedTimeStr = nowStr;
            self.MealGetTimeStr = agoStr;
        }

        /// <summary>
        /// DNA素体からペンギンのDNA(float配列)を生成し格納する
        /// </summary>
        public static void InitDnaElement(this PenguinData self, PenguinDnaElement dnaElement)
        {
            var floatList = new float[(int)PenguinDnaElement.Def.Num];

            floatList[0] = dnaElement.EggBodyColor.r;
            floatList[1] = dnaElement.EggBodyColor.g;
            floatList[2] = dnaElement.EggBodyColor.b;
            floatList[3] = dnaElement.ChildBodyColor.r;
            floatList[4] = dnaElement.ChildBodyColor.g;
            floatList[5] = dnaElement.ChildBodyColor.b;
            floatList[6] = dnaElement.AdultBodyColor.r;
            floatList[7] = dnaElement.AdultBodyColor.g;
            floatList[8] = dnaElement.AdultBodyColor.b;
            floatList[9] = (int)dnaElement.ShaderType;
            floatList[10] = dnaElement.BodyScale;
            floatList[11] = (int)dnaElement.ProductType;
            floatList[12] = dnaElement.ProductAmount;
            floatList[13] = (int)dnaElement.HiddenType;
            floatList[14] = dnaElement.DurationToChild;
            floatList[15] = dnaElement.DurationToAdult;
            // Only the death duration gets the random bonus. RestoreDnaElement later reads the
            // value back with the bonus already included.
            floatList[16] = dnaElement.DurationToDie + addRandomDur(); // 成体での時間に加算

            self.DnaFloatList = floatList;
        }

        /// <summary>
        /// 時間に加算するランダム時間を返す
        /// </summary>
        static float addRandomDur()
        {
            var randMng = RandomManager.Instance;
            // The values 0, 1 and 2 each pick a bonus; any other value falls through to the final
            // return 0.
            int sw = randMng.IntRandomRangeIncludeMax(0, 2);

            switch (sw)
            {
                case 0:
                    return 0;
                case 1:
                    return 2880f; // 2日分(分)
                case 2:
                    return 7200f; // 5日分(分)
            }
            return 0;
        }

        /// <summary>
        /// ペンギンの持つDNAデータをデバッグ表示する
        /// </summary>
        public static void DebugLog(this PenguinData self)
        {
            DebugExtend.Log("------------DEBUG LOG PENGUINDATA------------", DebugExtend.StrColor.black);

            Debug.Log("ID:" + self.Id
                      + "\nName:" + self.Name
                      + "\nCreatedTimeStr:" + self.CreatedTimeStr
                      + "\nMealGetTimeStr:" + self.MealGetTimeStr
                      + "\nLikePen:" + self.LikePenId
                      + "\nHatePen:" + self.HatePenId
                      + "\nIsMale:" + self.IsMale
                      + "\nPartnerPen:" + self.PartnerId
                      + "\nItemId:" + self.ItemId
                      + "\nMotherName:" + self.MotherName
                      + "\nFatherName:" + self.FatherName

                     );

            // Decodes DnaFloatList so that the DNA half of the log shows typed values rather than
            // raw floats.
            var dnaElement = self.RestoreDnaElement();
            dnaElement.DebugLog();

            DebugExtend.Log("------------------------------------------------", DebugExtend.StrColor.black);
        }
    }
}
