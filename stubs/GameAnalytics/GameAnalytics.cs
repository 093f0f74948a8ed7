// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK.GameAnalytics): headless, it records and prints each event it is sent.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        // Each event sent, as text, in order.
        public static readonly List<string> Events = new List<string>();

        public static void NewDesignEvent(string eventName)
        {
            Record("design " + eventName);
        }

        public static void NewDesignEvent(string eventName, float eventValue)
        {
            Record("design " + eventName + " = " + eventValue.ToString(CultureInfo.InvariantCulture));
        }

        public static void NewBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType)
        {
            Record("business " + currency + " " + amount + " " + itemType + ":" + itemId + " cart " + cartType);
        }

        public static void NewBusinessEventGooglePlay(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature)
        {
            Record("business (Google Play) " + currency + " " + amount + " " + itemType + ":" + itemId + " cart " + cartType + (receipt != null ? " with receipt" : ""));
        }

        /// <summary>
        /// Events go only into this list and the log here, whereas the real SDK sends them on to
        /// the GameAnalytics service.
        /// </summary>
        private static void Record(string text)
        {
            Events.Add(text);
            Debug.Log("[GameAnalytics] " + text);
        }
    }
}
