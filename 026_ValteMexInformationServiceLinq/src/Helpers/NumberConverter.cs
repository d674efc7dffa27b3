using System;
using System.Globalization;

namespace ValteMex.InformationService.Linq.Helpers
{
	/// <summary>
	/// Numeric values converter
	/// </summary>
	/// <typeparam name="T"></typeparam>
	public class NumberConverter<T> : INumberConverter where T : struct
	{
		private readonly Func<string, NumberStyles, NumberFormatInfo, T> _convertMethod;

        /// <summary>
        /// Initializes a new instance of the <see cref="NumberConverter{T}"/> class.
        /// </summary>
        /// <param name="convertMethod">The convert method.</param>
		public NumberConverter(Func<string, NumberStyles, NumberFormatInfo, T> convertMethod)
		{
			_convertMethod = convertMethod;
		}

		/// <summary>
		/// Converts to value.
		/// </summary>
		/// <param name="value">The string value.</param>
		/// <returns>T instance</returns>
		public object ConvertFrom(String value)
		{
			// Without a culture the current culture's number format is used, so the same string
			// can parse differently per machine.
			return ConvertFrom(CultureInfo.CurrentCulture, value);
		}

		/// <summary>
		/// Converts to value.
		/// </summary>
		/// <param name="culture">Culture.</param>
		/// <param name="value">The string value.</param>
		/// <returns>T instance</returns>
		public object ConvertFrom(CultureInfo culture, String value)
		{
			var formatProvider = (NumberFormatInfo)culture.GetFormat(typeof(NumberFormatInfo));
			// Surrounding whitespace is trimmed and NumberStyles.Any allows signs, separators,
			// currency and exponent in the input.
			return _convertMethod(value.Trim(), NumberStyles.Any, formatProvider);
		}
	}
}
