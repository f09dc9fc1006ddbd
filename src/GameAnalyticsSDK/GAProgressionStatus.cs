/*
 * Defines the start, complete and fail progression states; Undefined comes first, so it is the
 * default.
 */
namespace GameAnalyticsSDK
{
	public enum GAProgressionStatus
	{
		Undefined,
		Start,
		Complete,
		Fail
	};
}
