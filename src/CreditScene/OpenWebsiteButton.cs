/*
 * Opens the url field through Application.OpenURL when the button is clicked; the listener is
 * added once in Start.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CreditScene
{
    /// <summary>
    /// ブラウザを開き特定のURLに行く
    /// </summary>
    public class OpenWebsiteButton : MonoBehaviour
    {
        [Header("ボタン")]
        [SerializeField]
        Button button;

        [Header("URL")]
        [SerializeField]
        string url;

        private void Start ()
        {
            button.onClick.AddListener (() => Application.OpenURL (url));
        }
    }
}
