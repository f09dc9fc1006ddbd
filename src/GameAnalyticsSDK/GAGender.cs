/*
 * Defines gender values; Undefined is first, so it is the default value.
 */
namespace GameAnalyticsSDK
{
	public enum GAGender
	{
		Undefined,
		male,
		female
	};
}
