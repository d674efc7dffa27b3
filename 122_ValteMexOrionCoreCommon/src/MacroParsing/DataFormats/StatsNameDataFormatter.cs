/*
 * Turns statistic names in macro values into display text by handing them to
 * ParserHelper.ConvertStatsName for the OrionStatsName type.
 */
using System.ComponentModel.Composition;
using ValteMex.Orion.Core.Common.Strings;
using ValteMex.Orion.Core.Models.Interfaces;

namespace ValteMex.Orion.Core.Common.MacroParsing.DataFormats
{
	[Export(typeof(IDataFormatter))]
    internal class StatsNameDataFormatter : IDataFormatter
    {
        public string ID => "StatsName";

        public string DisplayName => Resources.DataFormatter_StatsName;

        public string[] SupportedTypes => new[] { "OrionStatsName" };

        public string Evaluate(string dataType, string value)
        {
            return ParserHelper.ConvertStatsName(value);
        }
    }
}
