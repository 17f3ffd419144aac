/*
 * Holds the saved record for one penguin: identity, name, DNA as a float array, time strings,
 * relations, item and parents' names. PopulationData wraps an array of these so that the whole
 * population serializes as one object.
 */
using System;

namespace HomeScene
{
    /// <summary>
    /// ペンギンのデータクラス
    /// </summary>
    [Serializable]
    public class PenguinData
    {
        /// <summary>通し番号</summary>
        public int Id;

        /// <summary>ペンギンの名前</summary>
        public string Name;

        /// <summary>ペンギンの特徴的なデータのFloat配列</summary>
        public float[] DnaFloatList;

        /// <summary>作成された時間</summary>
        public string CreatedTimeStr;

        /// <summary>エサをあげた最後の時間</summary>
        public string MealGetTimeStr;

        /// <summary>好きなペンギンのID</summary>
        public int LikePenId;

        /// <summary>嫌いなペンギンのID</summary>
        public int HatePenId;

        /// <summary>性別</summary>
        public bool IsMale;

        /// <summary>パートナーのID</summary>
        public int PartnerId;

        /// <summary>持たせているアイテムのID</summary>
        public int ItemId;

        /// <summary>母親の名前</summary>
        public string MotherName;

        /// <summary>父親の名前</summary>
        public string FatherName;

        /// <summary>
        /// コンストラクタ: 各変数に初期値を入れておく
        /// </summary>
        public PenguinData(int id)
        {
            Id = id;
            Name = string.Empty;
            // Sized to PenguinDnaElement.Def.Num and filled with zeros until InitDnaElement
            // replaces it.
            DnaFloatList = new float[(int)PenguinDnaElement.Def.Num];
            CreatedTimeStr = string.Empty;
            MealGetTimeStr = string.Empty;
            // -1 means no linked penguin or item. PenguinDataManager also resets these fields to
            // -1 when it carries a penguin into a new life.
            LikePenId = -1;
            HatePenId = -1;
            IsMale = true;
            PartnerId = -1;
            ItemId = -1;
            MotherName = string.Empty;
            FatherName = string.Empty;
        }
    }

    /// <summary>
    /// ペンギン全体のデータクラス
    /// </summary>
    [Serializable]
    public class PopulationData
    {
        public PenguinData[] PenguinDatas;

        public PopulationData(PenguinData[] penguinDatas)
        {
            // Stores the caller's array as given rather than a copy.
            PenguinDatas = penguinDatas;
        }
    }
}
