/*
 * Exported through MEF as an IDataFormatter for DateTime values. It parses the text with the
 * current UI culture and outputs the long date, a space and the short time.
 */
using System;
using System.ComponentModel.Composition;
using System.Globalization;
using ValteMex.Orion.Core.Common.Strings;
using ValteMex.Orion.Core.Models.Interfaces;

namespace ValteMex.Orion.Core.Common.MacroParsing.DataFormats
{
    [Export(typeof(IDataFormatter))]
    class DateTimeDataFormatter : IDataFormatter
    {
        public string ID => DataFormatConstants.DateTime;

        public string DisplayName => Resources.DataFormatter_DateTime;

        public string[] SupportedTypes => new[] { "DateTime" };

        public string Evaluate(string dataType, string value)
        {
            DateTime obj;
            // Text that does not parse, null included, is returned unchanged.
            if (!DateTime.TryParse(value, CultureInfo.CurrentUICulture, DateTimeStyles.None, out obj))
                return value;
            // ToShortTimeString formats with the current culture, not CurrentUICulture, so the
            // date and time halves follow different cultures when those two settings differ.
            return string.Format("{0} {1}", obj.ToString("D", CultureInfo.CurrentUICulture), obj.ToShortTimeString());
        }
    }
}
