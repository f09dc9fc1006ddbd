/*
 * Defines six error severity levels; Undefined is first, so it is the default value.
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
	};
}
