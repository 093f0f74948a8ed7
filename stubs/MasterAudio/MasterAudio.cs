// Stand-in for Dark Tonic's Master Audio (DarkTonic.MasterAudio.MasterAudio): headless, it prints each custom event fired.
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class MasterAudio : MonoBehaviour
    {
        private static MasterAudio instance;

        public static MasterAudio Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<MasterAudio>();
                }
                if (instance == null)
                {
                    instance = new GameObject("MasterAudio").AddComponent<MasterAudio>();
                }
                return instance;
            }
        }

        // Each event would play the sound groups that listen to it.
        public static void FireCustomEvent(string customEventName, Vector3 eventOrigin, bool logDupe = true)
        {
            Debug.Log("[MasterAudio] " + customEventName);
        }

        public void ClearSounGroup(string sType)
        {
            // Headless, no group plays, so there is no pitch or voice to reset.
        }
    }
}
