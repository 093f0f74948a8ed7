// Stand-in for Dark Tonic's Master Audio (DarkTonic.MasterAudio.MasterAudio): headless, it records the custom events fired and the groups cleared.
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class MasterAudio : MonoBehaviour
    {
        // Names of the custom events fired, in order (each would play the sound groups that listen to it).
        public static readonly List<string> FiredEvents = new List<string>();

        // Names of the sound groups reset by ClearSounGroup, in order.
        public static readonly List<string> ClearedGroups = new List<string>();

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

        public static void FireCustomEvent(string customEventName, Vector3 eventOrigin, bool logDupe = true)
        {
            FiredEvents.Add(customEventName);
        }

        public void ClearSounGroup(string sType)
        {
            ClearedGroups.Add(sType);
        }
    }
}
