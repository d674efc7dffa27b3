/*
 * Exported through MEF as an IDataFormatter for OrionMacaddress values that normalizes input
 * through MacAddressesHelper.TryParse.
 */
using System.ComponentModel.Composition;
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.Common.Strings;
using ValteMex.Orion.Core.Models.Interfaces;

namespace ValteMex.Orion.Core.Common.MacroParsing.DataFormats
{
    [Export(typeof(IDataFormatter))]
    class MacaddressDataFormatter : IDataFormatter
    {
        public string ID => DataFormatConstants.Macaddress;

        public string DisplayName => Resources.DataFormatter_Macaddress;

        public string[] SupportedTypes => new[] { "OrionMacaddress" };

        public string Evaluate(string dataType, string value)
        {
            string defaultValue = "000000000000";
            string mac = MacAddressesHelper.TryParse(value);
            // A null or empty result from the helper makes the formatter fall back to twelve
            // zeros, so the output is never empty, whatever the input was.
            if (!string.IsNullOrEmpty(mac))
                return mac;
            return defaultValue;
        }
    }
}
