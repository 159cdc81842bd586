/*
 * Resource flow direction; Undefined is zero, so an unset value reads as Undefined.
 */
namespace GameAnalyticsSDK
{
    public enum GAResourceFlowType
    {
        Undefined,
        Source,
        Sink        
    }
}
