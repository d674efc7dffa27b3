/*
 * Turns sync-state values in macros into display text by handing them to
 * ParserHelper.ConvertSyncState for the OrionSyncState type.
 */
using System.ComponentModel.Composition;
using ValteMex.Orion.Core.Common.Strings;
using ValteMex.Orion.Core.Models.Interfaces;

namespace ValteMex.Orion.Core.Common.MacroParsing.DataFormats
{
    [Export(typeof(IDataFormatter))]
    internal class SyncStateDataFormatter : IDataFormatter
    {
        public string ID => "SyncState";

        public string DisplayName => Resources.DataFormatter_SyncState;

        public string[] SupportedTypes => new[] { "OrionSyncState" };

        public string Evaluate(string dataType, string value)
        {
            return ParserHelper.ConvertSyncState(value);
        }
    }
}
