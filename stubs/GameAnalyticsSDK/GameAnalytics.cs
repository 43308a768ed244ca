// Stand-in for the GameAnalytics plug-in: it records and logs the events it is given and sends
// nothing. The values that its remote settings would fill stay at their defaults.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public class GameAnalytics
    {
        public static readonly List<string> Recorded = new List<string>();

        public static GameAnalytics instance;

        public static string GGInt;

        public static bool GGIsReward;

        public static bool isFrist;

        internal static void Record(string line)
        {
            Recorded.Add(line);
            Debug.Log("[GameAnalytics] " + line);
        }

        public static void NewDesignEvent(string eventName) { Record("design " + eventName); }

        public void androidGGinit(Action<bool> callback) { }
    }

    public static class GA_Wrapper
    {
        public static void AddResourceEvent(GA_Resource.GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
        {
            GameAnalytics.Record("resource " + flowType + " " + currency + " " + amount + " " + itemType + " " + itemId);
        }
    }
}
