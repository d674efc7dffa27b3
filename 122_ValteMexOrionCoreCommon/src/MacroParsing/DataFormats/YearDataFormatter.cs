/*
 * Formats DateTime macro values as just their four-digit year in the current culture.
 */
using System;
using System.ComponentModel.Composition;
using System.Globalization;
using ValteMex.Orion.Core.Common.Strings;
using ValteMex.Orion.Core.Models.Interfaces;

namespace ValteMex.Orion.Core.Common.MacroParsing.DataFormats
{
	[Export(typeof(IDataFormatter))]
	internal class YearDataFormatter : IDataFormatter
	{
		public string ID => "Year";

		public string DisplayName => Resources.DataFormatter_Year;

		public string[] SupportedTypes => new[] { "DateTime" };

		public string Evaluate(string dataType, string value)
		{
			DateTime result;
			// Text that does not parse as a date is returned unchanged.
			if (!DateTime.TryParse(value, out result))
				return value;

			return result.ToString("yyyy", CultureInfo.CurrentCulture);
		}
	}
}
