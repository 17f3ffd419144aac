/*
 * Shares materials among penguins. PenguinMatHolder maps each ShaderType to a base material set in
 * the Inspector. PenguinMatPool stores one material for each shader name plus RGB key, registering
 * unseen keys as it checks them, so callers can swap an equal copy for the stored one.
 */
using System.Collections.Generic;
using UnityEngine;

namespace HomeScene
{
    /// <summary>
    /// ペンギンのマテリアルを保管する
    /// (同一Shaderのパラメータに差異が無いマテリアルの保管所)
    /// </summary>
    public class PenguinMatHolder : SingletonMonoBehaviour<PenguinMatHolder>
    {
        [SerializeField]
        private Material[] mats;

        public Material GetMaterial(PenguinDnaSetting.ShaderType index)
        {
            // The ShaderType value is the array index, so mats must be ordered to match the enum.
            return mats[(int)index];
        }
    }

    /// <summary>
    /// ペンギンのマテリアルを保管する
    /// (ペンギンのマテリアル、マテリアルプロパティに差異がないマテリアルの保管所)
    /// </summary>
    public class PenguinMatPool : MonoBehaviour
    {
        /// <summary>
        /// Materialを保管しておく辞書
        /// Inspectorからは見れない
        /// </summary>
        Dictionary<string, Material> matDict = new Dictionary<string, Material>();

        /// <summary>
        /// 指定したマテリアルがマテリアルプールの中に既にあるかどうか
        /// </summary>
        public bool IsRegisteredMat(Material mat)
        {
            // On the first entry the material is stored and reported as new, the same result the
            // general path gives for an unseen key.
            if (matDict.Count == 0)
            {
                var key = makeKey(mat);
                matDict.Add(key, mat);
                return false;
            }

            var key2 = makeKey(mat);
            if (matDict.ContainsKey(key2))
            {
                return true;
            }
            // A miss registers the caller's material itself, so that instance becomes the one
            // later lookups return.
            matDict.Add(key2, mat);
            return false;
        }

        /// <summary>
        /// 登録されているマテリアルを返す
        /// </summary>
        public Material RegisteredMat(Material mat)
        {
            // Only valid after IsRegisteredMat has returned true or registered this key; otherwise
            // the dictionary lookup throws.
            return matDict[makeKey(mat)];
        }

        string makeKey(Material mat)
        {
            var shaderName = mat.shader.name;
            var r = mat.color.r.ToString();
            var g = mat.color.g.ToString();
            var b = mat.color.b.ToString();

            // For example, a shader named S with colour (1, 0.5, 0) gives "S_1_0.5_0". Alpha and
            // other properties are not part of the key.
            var key = shaderName + "_" + r + "_" + g + "_" + b;
            return key;
        }
    }
}
