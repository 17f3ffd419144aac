/*
 * Opens the Android store page for androidID on click, by passing a market scheme URI to
 * Application.OpenURL.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CreditScene
{
    /// <summary>
    /// ブラウザを開き特定のURLに行く
    /// </summary>
    public class OpenStorePageButton : MonoBehaviour
    {
        [Header("ボタン")]
        [SerializeField]
        Button button;

        [Header("各OSのID")]
        [SerializeField]
        int iosID;
        [SerializeField]
        string androidID;

        private void Start ()
        {
            // The lambda reads androidID when clicked, so a value changed after Start still
            // applies.
            button.onClick.AddListener (() => Application.OpenURL("market://details?id="+ androidID));
        }
    }
}
