// Stand-in for the SocialWorker plug-in: posting to the phone's Twitter app; it prints the post.
using System;
using UnityEngine;

namespace SWorker
{
    public enum SocialWorkerResult { Success, PostFail, NotAvailable, Error }

    public static class SocialWorker
    {
        public static void PostTwitter(string message, string url, string imagePath, Action<SocialWorkerResult> onResult)
        {
            Debug.Log("Twitter post: text=\"" + message + "\" url=\"" + url + "\" image=" + imagePath);
            onResult?.Invoke(SocialWorkerResult.Success);
        }
    }
}
