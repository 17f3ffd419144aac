// Stand-in for the SocialConnector plug-in: the phone's share sheet; it prints what would be shared.
using UnityEngine;

namespace SocialConnector
{
    public static class SocialConnector
    {
        public static void Share(string text, string url, string textureUrl) =>
            Debug.Log("Share sheet: text=\"" + text + "\" url=\"" + url + "\" image=" + textureUrl);
    }
}
