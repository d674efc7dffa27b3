/*
 * Exported through MEF as an IDataFormatter for DateTime values that returns the full weekday name
 * of the parsed date in the current culture.
 */
using System;
using System.ComponentModel.Composition;
using System.Globalization;
using ValteMex.Orion.Core.Common.Strings;
using ValteMex.Orion.Core.Models.Interfaces;

namespace ValteMex.Orion.Core.Common.MacroParsing.DataFormats
{
    [Export(typeof(IDataFormatter))]
    class DayOfWeekDataFormatter : IDataFormatter
    {
        public string ID => DataFormatConstants.DayOfWeek;

        public string DisplayName => Resources.DataFormatter_Dow;

        public string[] SupportedTypes => new[] { "DateTime" };

        public string Evaluate(string dataType, string value)
        {
            DateTime obj;
            // This parse uses the current culture, unlike the date formatters that parse with the
            // current UI culture. Text that does not parse comes back unchanged.
            if (!DateTime.TryParse(value, out obj)) return value;
            return obj.ToString("dddd", CultureInfo.CurrentCulture);
        }
    }
}
