using System;
using System.Collections.Generic;
using System.Xml;

using Log = ValteMex.Logging.Log;

namespace ValteMex.Licensing.Gen4.Extensions
{
	public static class GenericExtensions
	{
		internal static string ToInvariantDateTime(this DateTime dateTime)
		{
			return dateTime.ToString(GeneralDateTimeMilisecondsPattern, System.Globalization.CultureInfo.InvariantCulture);
		}

		//This function allows tests to plugin a DateTime.Now function so that we don't have to set the system time
		//in the tests.
		public static DateTime AllowTests(this DateTime now)
		{
			// When a test hook is installed it replaces the supplied time entirely, so every
			// caller sees the hooked clock.
			return _fnNow?.Invoke() ?? now;
		}
		public static Func<DateTime> _fnNow = null;
		private const string GeneralDateTimeMilisecondsPattern = "MM/dd/yyyy HH:mm:ss.fff";

		/// <summary>
		/// Returns the number of days left on a license
		/// </summary>
		public static int CalculateDaysLeft(this DateTime expireDate, int? maxValue = UInt16.MaxValue) {
			var now = DateTime.Now.AllowTests();
			//Handle temp keys
			var delta = expireDate.Subtract(now);
			// Days truncates toward zero, so anything under one full day in the past still counts
			// as zero days, not negative.
			var daysLeft = delta.Days;

			if (daysLeft < 0)
				return 0;

			//Round up fractional days
			if (delta.Subtract(TimeSpan.FromDays(daysLeft)).TotalSeconds > 0)
				daysLeft++;

			// Defaults to 65535 days so far-off or MaxValue expirations stay within that bound;
			// passing null removes the cap.
			if (maxValue.HasValue && daysLeft > maxValue.Value)
				daysLeft = maxValue.Value;

			return daysLeft;
		}

		internal static Dictionary<TKey, TValue> ToDictionaryWithCollisions<TKey, TValue>(this IEnumerable<TValue> items, Func<TValue, TKey> keySelector)
		{
			var dict = new Dictionary<TKey, TValue>();

			foreach (var item in items)
			{
				// Later items with the same key silently replace earlier ones instead of throwing
				// like ToDictionary.
				dict[keySelector(item)] = item;
			}

			return dict;
		}

		internal static XmlWriter GetWriter(this XmlDocument doc)
		{
			return doc?.CreateNavigator().AppendChild();
		}

		public static bool IsEmpty(this Version ver)
		{
			return ver == null || ver == new Version(0, 0, 0, 0);
		}

		internal static string DefaultIfEmpty(this string source, string defaultValue)
		{
			return string.IsNullOrEmpty(source) ? defaultValue : source;
		}
	}
}
