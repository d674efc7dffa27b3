/*
 * Maps integer or boolean macro values to localized true or false text.
 */
using System;
using System.ComponentModel.Composition;
using ValteMex.Orion.Core.Common.Strings;
using ValteMex.Orion.Core.Models.Interfaces;

namespace ValteMex.Orion.Core.Common.MacroParsing.DataFormats
{
	[Export(typeof(IDataFormatter))]
	internal class TrueFalseDataFormatter : IDataFormatter
	{
		    public string ID => "TrueFalse";

        public string DisplayName => Resources.DataFormatter_TrueFalse;

        public string[] SupportedTypes => new[] {"Int", "Boolean"};

        public string Evaluate(string dataType, string value)
        {
// Only "true" in any letter case or "1" counts as true; anything else, such as "0", "yes" or an
// empty string, gives false, and value must not be null since Equals is called on it.
if (!value.Equals(bool.TrueString, StringComparison.OrdinalIgnoreCase) && !value.Equals("1", StringComparison.OrdinalIgnoreCase))
                return Resources.Boolean_false;
            else
                return Resources.Boolean_true;
        }
	}
}
