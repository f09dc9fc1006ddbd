/*
 * Formats a span as hours:minutes:seconds without wrapping the hours, so 25h 3m 4s gives
 * "25:03:04".
 */
using System;

namespace GameLibrary.OnLine.Time.Utils
{
	public class TimeUtils
	{
		public static string GetDisplayTime(TimeSpan _time)
		{
			return string.Format("{0:00}:{1:00}:{2:00}", (int)_time.TotalHours, _time.Minutes, _time.Seconds);
		}
	}
}
