/*
 * Exported through MEF as an IDataFormatter for Int values. It reuses
 * BytesDataFormatter.ConvertToMB with base 1000 instead of the 1024 used for bytes, so each unit
 * step divides by a power of 1000.
 */
using System.ComponentModel.Composition;
using ValteMex.Orion.Core.Common.Strings;
using ValteMex.Orion.Core.Models.Interfaces;

namespace ValteMex.Orion.Core.Common.MacroParsing.DataFormats
{
    [Export(typeof(IDataFormatter))]
    class BandwidthDataFormatter : IDataFormatter
    {
        public string ID => DataFormatConstants.Bandwidth;

        public string DisplayName => Resources.DataFormatter_Bandwidth;

        public string[] SupportedTypes => new[] { "Int" };

        public string Evaluate(string dataType, string value)
        {
            // Example: 2,000,000 falls in the 1,000,000 band, is divided by 1000² to give 2, and
            // is shown as "2.00" followed by the IBO_5 suffix.
            return BytesDataFormatter.ConvertToMB(value, 1000);
        }
    }
}
