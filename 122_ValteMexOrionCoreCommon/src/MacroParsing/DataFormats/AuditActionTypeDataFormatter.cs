/*
 * Exported through MEF as an IDataFormatter for values of type OrionAuditActionType. It passes
 * each raw value straight to ParserHelper.ConvertAuditActionType and returns that result.
 */
using System.ComponentModel.Composition;
using ValteMex.Orion.Core.Common.Strings;
using ValteMex.Orion.Core.Models.Interfaces;

namespace ValteMex.Orion.Core.Common.MacroParsing.DataFormats
{
    [Export(typeof(IDataFormatter))]
    class AuditActionTypeDataFormatter : IDataFormatter
    {
        public string ID => DataFormatConstants.AuditActionType;

        public string DisplayName => Resources.DataFormatter_AuditActionType;

        public string[] SupportedTypes => new[] { "OrionAuditActionType" };

        /// <summary>
        /// The dataType argument is ignored; only value reaches the converter.
        /// </summary>
        public string Evaluate(string dataType, string value)
        {
            return ParserHelper.ConvertAuditActionType(value);
        }
    }
}
