// Stand-in for Prime31's Facebook plug-in for Android (Prime31.FacebookAndroid): headless, it records and prints the calls it gets.
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
    public static class FacebookAndroid
    {
        // Each call received, as text, in order.
        public static readonly List<string> Calls = new List<string>();

        public static void init(bool printKeyHash)
        {
            Calls.Add("init(" + (printKeyHash ? "true" : "false") + ")");
            Debug.Log("[Facebook] init");
        }
    }
}
