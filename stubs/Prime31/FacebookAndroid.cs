// Stand-in for Prime31's Facebook plug-in for Android (Prime31.FacebookAndroid): headless, it prints the calls it gets.
using UnityEngine;

namespace Prime31
{
    public static class FacebookAndroid
    {
        public static void init(bool printKeyHash)
        {
            Debug.Log("[Facebook] init");
        }
    }
}
