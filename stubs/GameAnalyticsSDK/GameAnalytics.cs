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

        public static void NewResourceEvent(GA_Resource.GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
        {
            GA_Resource.NewEvent(flowType, currency, amount, itemType, itemId);
        }

        public static void NewProgressionEvent(GA_Progression.GAProgressionStatus progressionStatus, string progression01, int score)
        {
            Record("progression " + progressionStatus + " " + progression01 + " " + score);
        }

        /// <summary>The rewarded video: it reports that it was watched to the end.</summary>
        public void androidGGinit(Action<bool> callback) { Record("rewarded video watched"); if (callback != null) callback(true); }

        public static void NewDesignEvent(string eventName, float eventValue) { Record("design " + eventName + " " + eventValue); }

        public static void SetCustomDimension01(string customDimension) { Record("dimension01 " + customDimension); }

        public static void NewBusinessEventGooglePlay(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature)
        {
            Record("business " + currency + " " + amount + " " + itemType + " " + itemId + " " + cartType);
        }
    }

    public static class GA_Progression
    {
        public enum GAProgressionStatus { GAProgressionStatusStart = 1, GAProgressionStatusComplete = 2, GAProgressionStatusFail = 3 }
    }

    public static class GA_Wrapper
    {
        public static void AddResourceEvent(GA_Resource.GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
        {
            GameAnalytics.Record("resource " + flowType + " " + currency + " " + amount + " " + itemType + " " + itemId);
        }
    }
}
