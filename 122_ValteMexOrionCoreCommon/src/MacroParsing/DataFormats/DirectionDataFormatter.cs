/*
 * Exported through MEF as an IDataFormatter for OrionDirection values. It hands each raw value to
 * ParserHelper.ConvertDirection and returns that result; the dataType argument plays no part.
 */
using System.ComponentModel.Composition;
using ValteMex.Orion.Core.Common.Strings;
using ValteMex.Orion.Core.Models.Interfaces;

namespace ValteMex.Orion.Core.Common.MacroParsing.DataFormats
{
    [Export(typeof(IDataFormatter))]
    class DirectionDataFormatter : IDataFormatter
    {
        public string ID => DataFormatConstants.Direction;

        public string DisplayName => Resources.DataFormatter_Direction;

        public string[] SupportedTypes => new[] { "OrionDirection" };

        public string Evaluate(string dataType, string value)
        {
            return ParserHelper.ConvertDirection(value);
        }
    }
}
