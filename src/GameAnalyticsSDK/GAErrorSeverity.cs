/*
 * Error severity levels, in rising order; Undefined is zero, the default value.
 */
namespace GameAnalyticsSDK
{
    public enum GAErrorSeverity
    {
        Undefined,
        Debug,
        Info,
        Warning,
        Error,
        Critical
	}
}
