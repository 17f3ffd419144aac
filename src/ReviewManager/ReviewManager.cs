/*
 * Requests a store review when the singleton starts, unless PlayerCheckReviewManager reports the
 * player was already asked.
 */
using UnityEngine;

using Common;

namespace ReviewManager
{
    public class ReviewManager : SingletonMonoBehaviour<ReviewManager>
    {
        [Header("-----各OSのID-----")]
        [SerializeField]
        int _iosID = default;
        [SerializeField]
        string _androidID = string.Empty;

        void Start()
        {
            //もしレビューを進めていなければレビューのリクエストをする
            if (!PlayerCheckReviewManager.Instance.IsPlayerChecked())
            {
                RequestReview();
            }
        }

        public void RequestReview()
        {
            // ストアのレビュー依頼を出し、依頼済みとして記録する
            UnityEngine.iOS.Device.RequestStoreReview();
            // Setting this flag is what makes Start skip later requests; a direct public call to
            // RequestReview also sets it.
            PlayerCheckReviewManager.Instance.SavePlayerChecked(true);
        }
    }
}
