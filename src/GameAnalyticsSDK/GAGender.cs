/*
 * Player gender values; Undefined is zero, so an unset value reads as Undefined.
 */
namespace GameAnalyticsSDK
{
	public enum GAGender
	{
		Undefined,
		male,
		female
	}
}
