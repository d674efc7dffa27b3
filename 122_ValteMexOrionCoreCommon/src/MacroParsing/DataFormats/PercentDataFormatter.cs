/*
 * Formats numeric macro values as rounded percentages through a localized pattern, and blanks out
 * unparseable input or the unknown marker.
 */
using System;
using System.ComponentModel.Composition;
using System.Globalization;
using ValteMex.Orion.Core.Common.Strings;
using ValteMex.Orion.Core.Models.Interfaces;

namespace ValteMex.Orion.Core.Common.MacroParsing.DataFormats
{
	[Export(typeof(IDataFormatter))]
	internal class PercentDataFormatter: IDataFormatter
	{
		/// <summary>
		/// A parsed value equal to -2 is treated as unknown and yields an empty string, the same as
		/// text that fails to parse.
		/// </summary>
		private const double UnknownValue = -2;

		public string ID => "Percent";

		public string DisplayName => Resources.DataFormatter_Percent;

		public string[] SupportedTypes => new[] { "OrionPercent" };

		public string Evaluate(string dataType, string value)
		{
			double result;

			if (double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out result) && !result.Equals(UnknownValue))
			{
				// Math.Round rounds halves to even by default, so 42.5 becomes 42 and 43.5 becomes
				// 44.
				result = Math.Round(result);
				return string.Format(Resources.DataFormatter_PercentValuePattern, result);
			}
			
			return string.Empty;
		}
	}
}
