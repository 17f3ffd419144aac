/*
 * Loads and unloads scenes additively through coroutines started by
 * CoroutineHandler.StartStaticCoroutine, so callers receive results through callbacks instead of
 * waiting. Loading finishes by finding the first root object that carries a SceneBase, giving it
 * the scene name and passing it to the caller's callback. Unloading logs the name and then invokes
 * its optional callback. A single lazily created instance serves all callers.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace CommonBratalia
{
    public class SceneLoader
    {
        static SceneLoader instance;

        /// <summary>
        /// クラスのシングルトンインスタンス
        /// </summary>
        /// <value>The instance.</value>
        public static SceneLoader Instance
        {
            get
            {
                if (instance == null)
                    instance = new SceneLoader();
                return instance;
            }
        }

        /// <summary>
        /// 加算シーンの非同期ロード
        /// </summary>
        /// <param name="sceneName">シーン名.</param>
        /// <param name="cb">コールバック</param>
        public void LoadSceneAsyncAdditive(string sceneName, System.Action<SceneBase> cb)
        {
            // Returns at once; cb runs only after the scene has loaded and a SceneBase was found,
            // otherwise it is never called.
            CoroutineHandler.StartStaticCoroutine(loadSceneAsyncAdditive(sceneName, cb));
        }

        /// <summary>
        /// 加算シーンのアンロード
        /// </summary>
        /// <param name="sceneName">シーン名.</param>
        /// <param name="cb">CB.</param>
        public void UnloadAddSceneAsync(string sceneName, System.Action cb = null)
        {
            CoroutineHandler.StartStaticCoroutine(unloadAddSceneAsync(sceneName, cb));
        }


        #region Privateメソッド

        /// <summary>
        /// 加算シーンの非同期読み込み
        ///        1.加算シーンを読み込みます
        ///        2.読み込んだシーンからコンポーネント(SceneBase)を取り出します
        ///        3.引数に渡した部分(コールバック)へコンポーネント(SceneBase)を返す
        /// </summary>
        /// <returns>The scene async additive.</returns>
        /// <param name="sceneName">Scene name.</param>
        /// <param name="cb">Cb.</param>
        IEnumerator loadSceneAsyncAdditive(string sceneName, System.Action<SceneBase> cb)
        {
            // Waiting for the load operation ensures the scene's root objects exist before they
            // are searched below.
            yield return SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);

            var loadedSceneObjs = SceneManager.GetSceneByName(sceneName).GetRootGameObjects();

            SceneBase sceneBase = null;
            // Only root objects are checked, in order; the loop stops at the first hit, so with
            // two SceneBase roots the earlier one wins.
            for (int i = 0; i < loadedSceneObjs.Length; i++)
            {
                sceneBase = loadedSceneObjs[i].GetComponent<SceneBase>();
                if (sceneBase != null) break;
            }

            if (sceneBase == null)
            {
                Debug.LogError("SceneBaseコンポーネントがルートオブジェクトにありません");
                yield break;
            }

            // The name is stored before the callback, so the receiver sees it already set.
            sceneBase.SetSceneName(sceneName);

            cb(sceneBase);
        }

        /// <summary>
        /// シーンのアンロード
        /// </summary>
        /// <param name="sceneName">Scene name.</param>
        /// <param name="cb">Cb.</param>
        IEnumerator unloadAddSceneAsync(string sceneName, System.Action cb = null)
        {
            yield return SceneManager.UnloadSceneAsync(sceneName);
            Debug.Log("アンロード: " + sceneName);
            if (cb != null)
            {
                cb();
            }
        }

        #endregion
    }
}
