/*
 * Maps integer or boolean macro values to one of two localized resource strings, using the same
 * true test as the true/false formatter.
 */
using System;
using System.ComponentModel.Composition;
using ValteMex.Orion.Core.Common.Strings;
using ValteMex.Orion.Core.Models.Interfaces;

namespace ValteMex.Orion.Core.Common.MacroParsing.DataFormats
{
	[Export(typeof(IDataFormatter))]
	internal class YesNoDataFormatter : IDataFormatter
	{
		public string ID => "YesNo";

		public string DisplayName => Resources.DataFormatter_YesNo;

		public string[] SupportedTypes => new[] { "Int", "Boolean" };

		public string Evaluate(string dataType, string value)
		{
            // Only "true" in any letter case or "1" selects WEBJS_AK0_28; every other non-null
            // value selects WEBJS_AK0_27.
            if (!value.Equals(bool.TrueString, StringComparison.OrdinalIgnoreCase) && !value.Equals("1", StringComparison.OrdinalIgnoreCase))
				return Resources.WEBJS_AK0_27;
			else
				return Resources.WEBJS_AK0_28;
		}
	}
}
