/*
 * Captures the screen once the frame has rendered, writes it as a PNG under
 * Application.persistentDataPath, and then hands it out. The path goes to the callback stored by
 * Init, and the texture to the callback given to TakeScreenShot, in that order. The file name is
 * fixed, so each capture overwrites the last one. Init must run first, because the coroutine calls
 * cbImagePath without a null check.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

namespace Common
{
    /// <summary>
    /// 画面を撮影してPNGで保存し、パスとテクスチャを渡す
    /// </summary>
    public class ScreenShotManager : MonoBehaviour
    {
        private const string FileName = "screenshot.png";

        private Action<string> cbImagePath;

        public void Init(Action<string> cbImagePath)
        {
            this.cbImagePath = cbImagePath;
        }

        public void TakeScreenShot(Action<Texture2D> cbTaken)
        {
            StartCoroutine(corTakeScreenShot(cbTaken));
        }

        private IEnumerator corTakeScreenShot(Action<Texture2D> cbTaken)
        {
            // 描画が終わってから撮る
            yield return new WaitForEndOfFrame();

            Texture2D tex = ScreenCapture.CaptureScreenshotAsTexture();
            string path = Path.Combine(Application.persistentDataPath, FileName);
            File.WriteAllBytes(path, tex.EncodeToPNG());
            Debug.Log("スクリーンショット保存: " + path);

            cbImagePath(path);
            cbTaken(tex);
        }
    }
}
