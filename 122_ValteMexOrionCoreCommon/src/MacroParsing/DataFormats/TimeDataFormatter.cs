/*
 * Formats DateTime macro values as just their time of day, using the current culture's short time
 * pattern.
 */
using System;
using System.ComponentModel.Composition;
using ValteMex.Orion.Core.Common.Strings;
using ValteMex.Orion.Core.Models.Interfaces;

namespace ValteMex.Orion.Core.Common.MacroParsing.DataFormats
{
	[Export(typeof(IDataFormatter))]
	internal class TimeDataFormatter : IDataFormatter
	{
		public string ID => "Time";

		public string DisplayName => Resources.DataFormatter_Time;

		public string[] SupportedTypes => new[] { "DateTime" };

		public string Evaluate(string dataType, string value)
		{
			DateTime result;
			// Text that does not parse as a date is returned unchanged.
			if (!DateTime.TryParse(value, out result))
				return value;

			// The date part is dropped; only hours and minutes in the short time pattern remain.
			return result.ToShortTimeString();
		}
	}
}
