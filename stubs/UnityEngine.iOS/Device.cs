// Stand-in for UnityEngine.iOS.Device: the store's review prompt is the device's; it is printed.
namespace UnityEngine.iOS
{
    public static class Device
    {
        public static bool RequestStoreReview()
        {
            Debug.Log("Store review requested");
            return true;
        }
    }
}
