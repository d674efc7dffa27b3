/*
 * Extension helpers that format DateTime values, truncate them to the minute or second, look up
 * localized enum descriptions and format nullable values with a fallback.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Resources;

namespace ValteMex.Netflow.Utils
{
	public static class NetflowExtensions
	{
		public static string ToShortDateTimeString(this DateTime dateTime)
		{
			return dateTime.ToShortDateString() + " " + dateTime.ToShortTimeString();
		}

		/// <summary>
		/// Uses the invariant yyyy-MM-ddTHH:mm:ss pattern, with no fractional seconds and no zone
		/// suffix. A value of Unspecified kind is treated as local time by the conversion.
		/// </summary>
		public static string ToUtcSortableString(this DateTime dateTime)
		{
			return dateTime.ToUniversalTime().ToString(DateTimeFormatInfo.InvariantInfo.SortableDateTimePattern, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Returns date time with seconds set to zero.
		/// </summary>
		/// <param name="dateTime">DateTime object to change</param>
		/// <returns>New DateTime with seconds set to zero</returns>
		public static DateTime RemoveSeconds(this DateTime dateTime)
		{
			return new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, 0, 0, dateTime.Kind);
		}

		/// <summary>
		/// Like RemoveSeconds, it rebuilds the value from its components, so ticks below one
		/// millisecond are dropped as well while Kind is kept.
		/// </summary>
		public static DateTime RemoveMilliseconds(this DateTime dateTime)
		{
			return new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, dateTime.Second, 0, dateTime.Kind);
		}

		/// <summary>
		/// The Description attribute holds a resource key, not display text. The value's name is
		/// returned when the member has no such attribute or the key is not found in the resources.
		/// </summary>
		public static string GetEnumDescription(this Enum value, ResourceManager manager)
		{
			DescriptionAttribute descriptionAttribute = value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), inherit: false).FirstOrDefault() as DescriptionAttribute;
			if (descriptionAttribute == null)
			{
				return value.ToString();
			}
			return manager.GetString(descriptionAttribute.Description) ?? value.ToString();
		}

		/// <summary>
		/// A null source gives defaultValue when that is non-empty and an empty string otherwise. A
		/// present value is formatted with format and provider, where null means the type's
		/// defaults.
		/// </summary>
		public static string ToString<T>(this T? source, string format = null, IFormatProvider provider = null, string defaultValue = null) where T : struct, IFormattable
		{
			if (!source.HasValue)
			{
				if (!string.IsNullOrEmpty(defaultValue))
				{
					return defaultValue;
				}
				return string.Empty;
			}
			return source.Value.ToString(format, provider);
		}
	}
}
