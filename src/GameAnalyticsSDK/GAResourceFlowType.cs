/*
 * Marks a resource flow as a source or a sink; Undefined is the default value.
 */
namespace GameAnalyticsSDK
{
	public enum GAResourceFlowType
	{
		Undefined,
		Source,
		Sink
	};
}
