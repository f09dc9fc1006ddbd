/*
 * Per-user save data; the time manager adds each server-time delta to TotalPlayedTime, in seconds.
 */
using GameLibrary.Core.Data.Attributes;
using GameLibrary.Core.SaveGame.Data;

namespace GameLibrary.OnLine.Time.SaveGame.Data
{
	[DataClass("Time Manager USER")]
	public sealed class TimeManagerAddonUserData : AddonUserData
	{
		[Data("Total Played Time")]
		public double TotalPlayedTime = 0;
	}
}
