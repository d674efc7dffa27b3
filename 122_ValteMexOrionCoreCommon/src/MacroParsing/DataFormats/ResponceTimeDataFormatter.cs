/*
 * Formats a response time as a whole number followed by localized unit text, or returns the
 * localized no-response text when the value is missing or negative.
 */
using System;
using System.ComponentModel.Composition;
using System.Globalization;
using ValteMex.Orion.Core.Common.Strings;
using ValteMex.Orion.Core.Models.Interfaces;

namespace ValteMex.Orion.Core.Common.MacroParsing.DataFormats
{
	[Export(typeof(IDataFormatter))]
	public class ResponceTimeDataFormatter : IDataFormatter
	{
		public string ID
		{
			get { return "ResponceTime"; }
		}
		
		public string DisplayName
		{
			get { return Resources.DataFormatter_ResponceTime; }
		}

		public string[] SupportedTypes
		{
			get { return new[] {"Int"}; }
		}

		public string Evaluate(string dataType, string value)
		{
			double floatValue;
			// Parsing is culture-invariant with NumberStyles.Any; negative numbers and non-numbers
			// both fall to the no-response branch, e.g. "-1" or "abc".
			if (double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out floatValue) && floatValue >= 0)
			{
				// The "0" format drops the fraction with rounding, so 12.4 prints as "12" before
				// the unit text.
				return String.Format("{0} {1}",
				                     floatValue.ToString("0", CultureInfo.InvariantCulture),
				                     Resources.DataFormatter_ResponceTimeText);
			}
			else
			{
				return Resources.TimeFormat_NoResponse;
			}
		}
	}
}
