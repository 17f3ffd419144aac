/*
 * Holds one live penguin's DNA element and breeds a child element from it and a partner's.
 * Crossover picks each trait from one parent by an even coin flip and hands the result to a
 * callback. BodyColor picks the egg, child or adult colour by pooled object type. Init must set
 * the element before any other member is used.
 */
using UnityEngine;
using CommonBratalia;
using System;

namespace HomeScene
{
    /// <summary>
    /// ペンギンの特徴DNA
    /// </summary>
    public class PenguinDna : MonoBehaviour
    {
        /// <summary>交配時のDNAを分け与える最大回数</summary>
        public const int CrossPointCntMax = 4;

        PenguinDnaElement dnaElement;
        public PenguinDnaElement DnaElement { get { return dnaElement; } }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="dnaElement">Dna element.</param>
        public void Init(PenguinDnaElement dnaElement)
        {
            this.dnaElement = dnaElement;
        }

        /// <summary>
        /// 交配
        /// </summary>
        public void Crossover(PenguinDna otherDna, Action<PenguinDnaElement> cb)
        {
            // 体色はまとめてどちらか片方の親から遺伝する
            var isInherit = randInherit();

            // One coin flip decides all three colours, so the egg, child and adult colours come
            // together from one parent; true picks this penguin.
            var eggBodyColor = isInherit ? dnaElement.EggBodyColor : otherDna.dnaElement.EggBodyColor;

            var childBodyColor = isInherit ? dnaElement.ChildBodyColor : otherDna.dnaElement.ChildBodyColor;

            var adultBodyColor = isInherit ? dnaElement.AdultBodyColor : otherDna.dnaElement.AdultBodyColor;

            var isInheritScale = randInherit();
            float bodyScale = isInheritScale ? dnaElement.BodyScale : otherDna.dnaElement.BodyScale;

            var isInheritProductType = randInherit();
            var productType = isInheritProductType ? dnaElement.ProductType : otherDna.dnaElement.ProductType;

            var isInheritProductAmount = randInherit();
            int productionAmount = isInheritProductAmount ? dnaElement.ProductAmount : otherDna.dnaElement.ProductAmount;

            var isInheritHidden = randInherit();
            var hiddenType = isInheritHidden ? dnaElement.HiddenType : otherDna.dnaElement.HiddenType;

            // Growth and life durations are always taken from this penguin, never from otherDna.
            var durationToChild = dnaElement.DurationToChild;
            var durationToAdult = dnaElement.DurationToAdult;
            var durationToDie = dnaElement.DurationToDie;

            // The child always gets ShaderType.Standard, whatever the parents have.
            var childDnaElement = new PenguinDnaElement(eggBodyColor, childBodyColor, adultBodyColor, PenguinDnaSetting.ShaderType.Standard, bodyScale,
                                                     productType, productionAmount, hiddenType, durationToChild, durationToAdult, durationToDie);
            // The callback runs synchronously, before Crossover returns.
            cb(childDnaElement);
        }

        /// <summary>
        /// 家系に帰属する確率
        /// </summary>
        bool randInherit()
        {
            // Returns true (inherit from this penguin) when the roll is 0.
            return RandomManager.Instance.IntRandomRangeIncludeMax(0, 1) == 0; // true or false
        }

        /// <summary>
        /// ペンギンの体色を、形態に応じて返す
        /// </summary>
        /// <returns>The color.</returns>
        /// <param name="penguinType">Penguin type.</param>
        public Color BodyColor(PoolDefine.PooledObjType penguinType)
        {
            switch (penguinType)
            {
                case PoolDefine.PooledObjType.Penguin01:
                    return dnaElement.EggBodyColor;
                case PoolDefine.PooledObjType.Penguin02:
                    return dnaElement.ChildBodyColor;
                case PoolDefine.PooledObjType.Penguin03:
                    return dnaElement.AdultBodyColor;
            }
            // Any other pooled type logs a warning and falls back to white.
            Debug.LogWarning("正しくない体色を返しています");
            return Color.white;
        }

        /// <summary>
        /// 胴体の大きさを返す
        /// </summary>
        public float BodyScale()
        {
            return dnaElement.BodyScale;
        }
    }
}
