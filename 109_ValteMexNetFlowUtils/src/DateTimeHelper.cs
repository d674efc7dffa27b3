/*
 * Converts between Unix seconds and DateTime against the Unix epoch in UTC. FromUnixTimestamp
 * returns a UTC value, and ToUnixTimestamp converts to UTC first and drops fractional seconds
 * toward zero.
 */
using System;

namespace ValteMex.Netflow.Utils
{
	public static class DateTimeHelper
	{
		private static DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		public static DateTime FromUnixTimestamp(long unixTimestamp)
		{
			return epoch.AddSeconds(unixTimestamp);
		}

		public static long ToUnixTimestamp(this DateTime dateTime)
		{
			return (long)(dateTime.ToUniversalTime() - epoch).TotalSeconds;
		}
	}
}
