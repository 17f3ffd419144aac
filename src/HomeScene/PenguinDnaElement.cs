/*
 * Holds a penguin's traits in typed form: three stage colours, shader, scale, product, hidden
 * evolution type and stage durations. The Def enum fixes where each trait sits in
 * PenguinData.DnaFloatList, and the encode and decode routines in PenginDataExtend follow that
 * order.
 */
using System;
using UnityEngine;
using CommonBratalia;

namespace HomeScene
{
    /// <summary>
    /// ペンギンの特徴DNA素体
    /// </summary>
    [Serializable]
    public class PenguinDnaElement
    {
        /// <summary>
        /// eggColor_r 卵の体色
        /// eggColor_g
        /// eggColor_b
        /// childColor_r 子供の体色
        /// childColor_g
        /// childColor_b
        /// adultColor_r 成体の体色
        /// adultColor_g 
        /// adultColor_b
        /// shaderType シェーダータイプ番号
        /// bodyScale 体の大きさ
        /// productType 生産物のタイプ
        /// productionAmount 生産物の数
        /// hiddenType 隠し進化の種類
        /// durationToChild 卵体から子供体になるまでの経過時間
        /// durationToAdult 子供体から成体になるまでの経過時間
        /// durationToDie 成体から死ぬまでの経過時間
        /// </summary>
        public enum Def
        {
            /// <summary>
            /// The ordinal values double as indices into DnaFloatList. Reordering them would change
            /// where each trait is read and written, so arrays already saved in the old order would
            /// be misread.
            /// </summary>
            E01_eggColor_r = 0,
            E02_eggColor_g,
            E03_eggColor_b,
            E04_childColor_r,
            E05_childColor_g,
            E06_childColor_b,
            E07_adultColor_r,
            E08_adultColor_g,
            E09_adultColor_b,
            E10_shaderNum,
            E11_bodyScale,
            E12_productType,
            E13_productionAmount,
            E14_hiddenType,
            E15_durataionToChild,
            E16_durataionToAdult,
            E17_durataionToDie,
            /// <summary>
            /// Num is 17, the trait count, and is used as the float array length in PenguinData and
            /// InitDnaElement.
            /// </summary>
            Num
        }

        /// <summary>卵の時の体の色</summary>
        public Color EggBodyColor;
        /// <summary>子供の時の体の色</summary>
        public Color ChildBodyColor;
        /// <summary>成体の時の体の色</summary>
        public Color AdultBodyColor;
        /// <summary>シェーダーの種類</summary>
        public PenguinDnaSetting.ShaderType ShaderType;
        /// <summary>身体の大きさ</summary>
        public float BodyScale;

        /// <summary>生産物の種類</summary>
        public Product.ProductType ProductType;
        /// <summary>生産物の数</summary>
        public int ProductAmount;
        /// <summary>隠し進化の種類</summary>
        public Penguin.HiddenType HiddenType;

        /// <summary>子供に孵化するまでの時間</summary>
        public float DurationToChild;
        /// <summary>成体になるまでの時間</summary>
        public float DurationToAdult;
        /// <summary>死ぬまでの時間</summary>
        public float DurationToDie;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PenguinDnaElement(Color eggBodyColor, Color childBodyColor, Color adultBodyColor, PenguinDnaSetting.ShaderType shaderType, float bodyScale,
                                 Product.ProductType productType, int productionAmount, Penguin.HiddenType hiddenType, float durationToChild, float durationToAdult, float durationToDie)
        {
            // Values are stored as given, with no clamping; both Crossover and RestoreDnaElement
            // build elements through this constructor.
            EggBodyColor = eggBodyColor;
            ChildBodyColor = childBodyColor;
            AdultBodyColor = adultBodyColor;
            ShaderType = shaderType;
            BodyScale = bodyScale;
            ProductType = productType;
            ProductAmount = productionAmount;
            HiddenType = hiddenType;
            DurationToChild = durationToChild;
            DurationToAdult = durationToAdult;
            DurationToDie = durationToDie;
        }
    }
}
