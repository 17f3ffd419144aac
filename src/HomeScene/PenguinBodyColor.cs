using UnityEngine;

namespace HomeScene
{
    /// <summary>
    /// ペンギンの体色を変更する
    /// </summary>
    public class PenguinBodyColor : MonoBehaviour
    {
        /// <summary>
        /// Assigned on every SetBodyColor call; checkRegister reads it, so SetBodyColor must run
        /// before any material lookup.
        /// </summary>
        PenguinMatPool penMatPool;

        /// <summary>
        /// 体の色を変更する
        /// </summary>
        /// <param name="penguinType">Penguin type.</param>
        /// <param name="penguinDna">Penguin dna.</param>
        /// <param name="penMatPool">Pen mat pool.</param>
        public void SetBodyColor(CommonBratalia.PoolDefine.PooledObjType penguinType, PenguinDna penguinDna, PenguinMatPool penMatPool)
        {
            this.penMatPool = penMatPool;

            // Each call builds fresh materials from the base material, then swaps in pooled ones
            // where an equal key already exists.
            var penguinMr = gameObject.GetComponent<MeshRenderer>();
            penguinMr.materials = getMaterials(penguinType, penguinDna);
        }

        public void SetAlpha(float alpha)
        {
            var penguinMr = gameObject.GetComponent<MeshRenderer>();
            // Sets "_Alpha" on every material slot, so egg (one slot) and child/adult (two slots)
            // fade the same way.
            for (int i = 0; i < penguinMr.materials.Length; i++)
            {
                penguinMr.materials[i].SetFloat("_Alpha", alpha);
            }
        }

        /// <summary>
        /// フェードインさせる
        /// </summary>
        public void FadeAppear(System.Action cb)
        {
            // Skips starting the fade when the object reference compares as destroyed.
            if (gameObject == null) { return; }
            StartCoroutine(corFade(cb));
        }

        /// <summary>
        /// フェード挙動
        /// </summary>
        System.Collections.IEnumerator corFade(System.Action cb)
        {
            var a = 0f;
            // Alpha rises by 0.02 per frame, so a full fade takes about 50 frames regardless of
            // frame time.
            float deltaA = 0.02f;

            while (a < 1f)
            {
                // Stops without calling cb if the object is destroyed mid-fade, so callers cannot
                // rely on cb always running.
                if (this.gameObject == null) { yield break; }

                a += deltaA;
                SetAlpha(a);
                yield return null;
            }

            // Float steps of 0.02 can overshoot or undershoot 1, so the end value is set exactly.
            SetAlpha(1);

            if (cb != null)
            {
                cb();
            }
        }

        /// <summary>
        /// マテリアルを返します
        /// </summary>
        /// <returns>The materials.</returns>
        /// <param name="penguinType">Penguin type.</param>
        /// <param name="penguinDna">Penguin dna.</param>
        Material[] getMaterials(CommonBratalia.PoolDefine.PooledObjType penguinType, PenguinDna penguinDna)
        {
            // ShaderType doubles as the index into PenguinMatHolder's material array, so enum
            // values must match that array's order.
            var index = penguinDna.DnaElement.ShaderType;
            var baseMat = PenguinMatHolder.Instance.GetMaterial(index);

            var mat1 = new Material(baseMat);
            var mat2 = new Material(baseMat);

            // Both copies share one name; pooling keys come from shader and colour, not from this
            // name.
            mat1.name = "CreatedMat";
            mat2.name = "CreatedMat";

            // 卵の場合はマテリアル1のみで卵の色、それ以外はマテリアル1が白、マテリアル2が体の色
            if (penguinType == CommonBratalia.PoolDefine.PooledObjType.Penguin01)
            {
                // Egg (Penguin01) uses a single material whose colour is the egg colour.
                mat1.color = penguinDna.BodyColor(penguinType);
                mat1 = checkRegister(mat1);
                // The second copy is not used for an egg.
                Destroy(mat2);
                Material[] mats1 = { mat1 };
                return mats1;
            }

            // Child and adult use two slots: slot 0 is white, slot 1 is the body colour for that
            // stage.
            mat1.color = Color.white;
            mat2.color = penguinDna.BodyColor(penguinType);
            // Each material is swapped for a pooled one with the same shader and RGB, so penguins
            // of equal colour share one instance.
            mat1 = checkRegister(mat1);
            mat2 = checkRegister(mat2);
            Material[] mats2 = { mat1, mat2 };
            return mats2;
        }

        /// <summary>
        /// マテリアル辞書に含まれるかチェック
        /// </summary>
        Material checkRegister(Material mat)
        {
            // IsRegisteredMat adds unseen materials to the pool as a side effect, so the first
            // material with a given key becomes the shared one; a later copy is destroyed.
            var hasMat = penMatPool.IsRegisteredMat(mat);
            if (hasMat)
            {
                var registeredMat = penMatPool.RegisteredMat(mat);
                Destroy(mat);
                mat = registeredMat;
            }
            return mat;
        }
    }
}
