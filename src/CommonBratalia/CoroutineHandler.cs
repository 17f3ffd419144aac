/*
 * Runs coroutines for code that has no MonoBehaviour of its own. On first use it creates one
 * GameObject kept across scene loads, and every later call runs on that same component.
 */
using System.Collections;
using UnityEngine;

namespace CommonBratalia
{
    /// <summary>
    /// MonoBehaviourを持たないクラスのコルーチンを、シーンをまたいで残るオブジェクトで動かす
    /// </summary>
    public class CoroutineHandler : MonoBehaviour
    {
        private static CoroutineHandler instance;

        public static Coroutine StartStaticCoroutine(IEnumerator coroutine)
        {
            // Unity's equality check also reports a destroyed object as null, so a new holder is
            // made in that case too.
            if (instance == null)
            {
                var obj = new GameObject("CoroutineHandler");
                DontDestroyOnLoad(obj);
                instance = obj.AddComponent<CoroutineHandler>();
            }
            return instance.StartCoroutine(coroutine);
        }
    }
}
