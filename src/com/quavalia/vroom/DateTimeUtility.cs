/*
 * Converts between Unix-style timestamps and DateTime values measured from 1970-01-01 as mapped to
 * local time, and formats them as text.
 */
using UnityEngine;
using System;

namespace com.quavalia.vroom
{
	/// <summary>
	/// Date time utility.
	/// </summary>
	public sealed class DateTimeUtility
	{
		/// <summary>
		/// time stamp = ConvertToDateTime(timeStamp + "0000000")
		/// </summary>
		/// <returns>date time.</returns>
		/// <param name="timeStamp">Stamp : 1479283200</param>
		public static DateTime ConvertToDateTime(string timeStamp)
		{
			if (string.IsNullOrEmpty(timeStamp))
			{
				return new DateTime();
			}
			
			long ticks;
			// Shorter strings are seconds: appending seven zeros turns them into 100-nanosecond
			// ticks, so 1479283200 becomes 14792832000000000 ticks; longer strings are read as
			// ticks already.
			if (timeStamp.Length < 18)
			{
				ticks = long.Parse(timeStamp + "0000000");
			}
			else
			{
				ticks = long.Parse (timeStamp);
			}
			TimeSpan toNow = new TimeSpan(ticks);
			return TimeZone.CurrentTimeZone.ToLocalTime (new DateTime (1970, 1, 1)).Add (toNow);
		}
		
		public static int ConvertToTimeStamp(DateTime time)
		{
			DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
			// Fractional seconds are truncated by the cast.
			return (int)(time - startTime).TotalSeconds;
		}
		
		/// <summary>
		/// time stamp ="2016-11-16 08:00:00"
		/// </summary>
		/// <returns>time</returns>
		/// <param name="timeStamp">Stamp : 1479283200</param>
		public static string ConvertToUniversalTime(string timeStamp)
		{
			DateTime time = DateTimeUtility.ConvertToDateTime(timeStamp);
			return time.ToString("yyyy-MM-dd HH:mm:ss");
		}
	}
}
