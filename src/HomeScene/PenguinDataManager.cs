/*
 * Builds PenguinData records for new and carried-over penguins. The first penguin comes from
 * serialized asset templates, reward penguins come from a DNA type, and a penguin carried over
 * keeps its DNA with a chance of new colours. Each path can adjust colours through
 * setColoringRule, which rolls a rarity tier (Normal, Color or Rare) and derives egg, child and
 * adult colours from it. Each path then finishes in setData, which names the penguin, stamps
 * times, encodes the DNA and rolls its sex. CreatePenguinData is the one path that skips
 * setColoringRule and setData.
 */
using UnityEngine;
using CommonBratalia;

namespace HomeScene
{
    /// <summary>
    /// ペンギンデータマネージャー
    /// データをシリアライズしたり戻したりする
    /// </summary>
    public class PenguinDataManager : MonoBehaviour
    {
        /// <summary>最初のペンギン用のスクリプタブルオブジェクト</summary>
        [SerializeField]
        private PenguinDataScrObj firstPenScrObj;
        /// <summary>最初のペンギンのDNAように与えるために作成したスクリプタブルオブジェクト</summary>
        [SerializeField]
        private PenguinDnaElementScrObj firstPenDnaElemScrObj;

        /// <summary>
        /// 胴体をランダムにさせたい際に、適用される胴体の最大倍率
        /// </summary>
        const float MaxBodyScale = 1.05f;

        /// <summary>
        /// 胴体をランダムにさせたい際に、適用される胴体の最小倍率
        /// </summary>
        const float MinBodyScale = 0.9f;

        enum ColorType
        {
            Normal,//地味
            Color,//派手
            Rare,//希少
        }

        /// <summary>
        /// 最初のペンギンデータを、半ば固定的に作る
        /// </summary>
        /// <returns>The first game penguin data.</returns>
        public PenguinData LoadFirstGamePenguinData(int id)
        {
            var dataScr = Instantiate(firstPenScrObj);
            var dnaElementScr = Instantiate(firstPenDnaElemScrObj);
            var penData = new PenguinData(id);

            // Passing isFirst true and isRare false forces rand to 0, so the first penguin is
            // always ColorType.Normal.
            setColoringRule(dnaElementScr.dnaElement, true, false);
            setData(penData, dataScr.data.Name, dnaElementScr.dnaElement);
            return penData;
        }

        /// <summary>
        /// 生成DNAに応じたペンギンデータを作り出して返す
        /// </summary>
        public PenguinData LoadPenguinDataWithDna(int id, Common.RewardPenDnaBase.Type penDnaType)
        {
            var dataScr = Instantiate(firstPenScrObj);

            var penData = new PenguinData(id);
            // The returned element comes straight from the reward base and is then changed in
            // place by setBodyScale and setColoringRule.
            var dnaElement = Common.RewardPenDnaBase.Instance.CreateDnaElementScrObj(penDnaType).dnaElement;

            setBodyScale(dnaElement);
            // A Rare egg colour type passes isRare true with isFirst false, which forces rand to 1
            // and so ColorType.Rare.
            var isRareDna = Common.RewardPenDnaBase.Instance.GetEggColorType(penDnaType) == Common.RewardPenDnaBase.EggColorType.Rare;
            setColoringRule(dnaElement, false, isRareDna);
            setData(penData, dataScr.data.Name, dnaElement);
            return penData;
        }

        /// <summary>
        /// 連続プレイした分などを反映させて返す
        /// </summary>
        public PenguinData LoadPenguinDataWithInLifeData(PenguinData inLifePenData)
        {
            var dnaElement = inLifePenData.RestoreDnaElement();
            // Any product type with enum value 1 or more counts as rare for the recolour below.
            bool hasProduct = (int)dnaElement.ProductType >= 1;

            //一定確率で体の色が変わる
            if (RandomManager.Instance.FloatRandomRange(0, 1) > 0.66)
            {
                setColoringRule(dnaElement, false, hasProduct);
            }
            // Reuses the existing record and name, but re-stamps both times, re-encodes the DNA
            // and re-rolls the sex.
            setData(inLifePenData, inLifePenData.Name, dnaElement);

            // 関係性とアイテムをリセットする
            inLifePenData.LikePenId = -1;
            inLifePenData.HatePenId = -1;
            inLifePenData.PartnerId = -1;
            inLifePenData.ItemId = -1;

            return inLifePenData;
        }

        void setData(PenguinData penData, string name, PenguinDnaElement penDnaElement)
        {
            penData.Name = name;
            penData.InitCreatedTimeStr();
            penData.InitDnaElement(penDnaElement);
            // True when the roll is 0. CreatePenguinData does not call setData, so its penguins
            // keep the constructor's IsMale value of true.
            penData.IsMale = RandomManager.Instance.IntRandomRange(0, 2) == 0;
        }

        /// <summary>
        /// 希少性に応じた配色の規定を行う
        /// </summary>
        void setColoringRule(PenguinDnaElement dnaElement, bool isFirst, bool isRare)
        {
            var randMng = RandomManager.Instance;
            var rand = randMng.FloatRandomRange(0f, 1f);

            // 個体の出現希少性
            if (isFirst && !isRare) { rand = 0f; }
            if (!isFirst && isRare) { rand = 1f; }

            ColorType type;
            // rand below 0.366 gives Normal, 0.366 up to 0.966 gives Color, and anything higher
            // gives Rare; for example, rand 0.5 gives Color.
            if (rand < 0.366f)
            {
                type = ColorType.Normal;
            }
            else if (rand < 0.966f)
            {
                type = ColorType.Color;
            }
            else
            {
                type = ColorType.Rare;
            }

            // 派手さに応じた色を使っていく

            // 卵の色
            float hue = 0.0f;
            float saturation = 0.5f;
            float value = 1f;

            switch (type)
            {
                case ColorType.Normal:
                    saturation = 0.266f;
                    hue = 0.166f;
                    break;
                case ColorType.Color:
                    hue = 0.166f;
                    break;
                case ColorType.Rare:
                    hue = 0.666f;
                    break;
            }
            // Normal gives HSV(0.166, 0.266, 1), Color uses the same hue at saturation 0.5, and
            // Rare uses hue 0.666 at saturation 0.5.
            dnaElement.EggBodyColor = Color.HSVToRGB(hue, saturation, value);

            // 子供の色
            float hueChild = 0.0f;
            float saturationChild = 0.4f;
            float valueChild = MinBodyScale;

            switch (type)
            {
                case ColorType.Normal:
                    saturationChild = 0.0f;
                    valueChild = 0.666f;
                    break;
                case ColorType.Color:
                    hueChild = randMng.FloatRandomRange(0f, 1);
                    break;
                case ColorType.Rare:
                    saturationChild = 0;
                    break;
            }
            // Color draws a random child hue over the full 0–1 range. Normal and Rare both use
            // saturation 0, at value 0.666 and at MinBodyScale's 0.9 respectively.
            dnaElement.ChildBodyColor = Color.HSVToRGB(hueChild, saturationChild, valueChild);

            // 成体の色
            float valueAdult = randMng.FloatRandomRange(0.6f, 0.8f);

            switch (type)
            {
                case ColorType.Normal:
                    valueAdult = 0.366f;
                    break;
                case ColorType.Color:
                    valueAdult = 0.966f;
                    // ChildBodyColor is already set, so this extra 0.2 affects only the adult
                    // colour: a Color penguin's adult colour is the child hue at saturation 0.6
                    // and value 0.966.
                    saturationChild += 0.2f;
                    break;
                case ColorType.Rare:
                    valueAdult = 1;
                    break;
            }
            // The adult colour reuses the child hue and saturation. Every ColorType case overrides
            // valueAdult, so the random 0.6–0.8 default is replaced for all three tiers.
            dnaElement.AdultBodyColor = Color.HSVToRGB(hueChild, saturationChild, valueAdult);
        }

        /// <summary>
        /// 体の大きさが1だったらランダムに大きさを変える処理
        /// </summary>
        void setBodyScale(PenguinDnaElement dnaElement)
        {
            // Only an exact 1 is randomised, into MinBodyScale–MaxBodyScale; any other preset
            // scale is kept.
            if (dnaElement.BodyScale == 1f)
            {
                dnaElement.BodyScale = RandomManager.Instance.FloatRandomRange(MinBodyScale, MaxBodyScale);
            }
        }

        /// <summary>
        /// ペンギンデータを作成する
        /// 👶用
        /// </summary>
        /// <param name="dnaElement">Dna element.</param>
        public PenguinData CreatePenguinData(int id, PenguinDnaElement dnaElement)
        {
            var penData = new PenguinData(id);
            // No recolouring or sex roll happens here; the name is fixed and IsMale stays true
            // from the constructor.
            penData.Name = "次世代ペンギン";
            penData.InitCreatedTimeStr();
            penData.InitDnaElement(dnaElement);

            return penData;
        }
    }
}
