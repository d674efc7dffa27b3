/*
 * Formats DateTime macro values as the full month name and year in the current culture, exported
 * through MEF as an IDataFormatter.
 */
using System;
using System.ComponentModel.Composition;
using System.Globalization;
using ValteMex.Orion.Core.Common.Strings;
using ValteMex.Orion.Core.Models.Interfaces;

namespace ValteMex.Orion.Core.Common.MacroParsing.DataFormats
{
	[Export(typeof(IDataFormatter))]
	internal class MonthDataFormatter: IDataFormatter
	{
		public string ID => "Month";

		public string DisplayName => Resources.DataFormatter_Month;
		public string[] SupportedTypes => new[] { "DateTime" };

		public string Evaluate(string dataType, string value)
		{
			DateTime result;
			// Parsing uses the current culture; text that does not parse is returned unchanged.
			if (!DateTime.TryParse(value, out result))
				return value;

			return result.ToString("MMMM yyyy", CultureInfo.CurrentCulture);
		}
	}
}
