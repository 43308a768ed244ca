/*
 * Records a resource gain or spend by passing the flow type, currency, amount and item details
 * straight to GA_Wrapper.AddResourceEvent.
 */
namespace GameAnalyticsSDK
{
    public static class GA_Resource
    {
        public enum GAResourceFlowType { GAResourceFlowTypeSource = 1, GAResourceFlowTypeSink = 2 };

        public static void NewEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
        {
            GA_Wrapper.AddResourceEvent(flowType, currency, amount, itemType, itemId);
        }
    }
}
