/*
 * Exported through MEF as an IDataFormatter for OrionFailoverState values. It hands each raw value
 * to ParserHelper.ConvertFailOverState and returns that result; dataType is not consulted.
 */
using System.ComponentModel.Composition;
using ValteMex.Orion.Core.Common.Strings;
using ValteMex.Orion.Core.Models.Interfaces;

namespace ValteMex.Orion.Core.Common.MacroParsing.DataFormats
{
    [Export(typeof(IDataFormatter))]
    class FailoverStateDataFormatter : IDataFormatter
    {
        public string ID => DataFormatConstants.FailoverState;

        public string DisplayName => Resources.DataFormatter_FailoverState;

        public string[] SupportedTypes => new[] { "OrionFailoverState" };

        public string Evaluate(string dataType, string value)
        {
            return ParserHelper.ConvertFailOverState(value);
        }
    }
}
