/*
 * Exported through MEF as a data formatter that turns an integer value into the name of the
 * matching OrchestratorType member.
 */
using System;
using System.ComponentModel.Composition;
using ValteMex.Orion.Core.Models.Interfaces;
using ValteMex.Orion.Orchestrators.Common.Enums;

namespace ValteMex.Orion.Orchestrators.Common.MacroParsing
{
    [Export(typeof(IDataFormatter))]
    class OrchestratorTypeDataFormatter : IDataFormatter
    {
        public string ID => "OrchestratorType";

        public string DisplayName => ValteMex.Orion.Orchestrators.Strings.Resources.DataFormatter_OrchestratorType;

        public string[] SupportedTypes => new[] { "Int" };

        public string Evaluate(string dataType, string value)
        {
            var valInt = 0;
            // Non-numeric text and numbers with no defined member both yield the Unknown name; for
            // example "abc" gives "Unknown", while a defined value gives its member name.
            if (!Int32.TryParse(value, out valInt) || !Enum.IsDefined(typeof(OrchestratorType), valInt))
            {
                return OrchestratorType.Unknown.ToString();
            }

            var type = (OrchestratorType)valInt;
            return type.ToString();
        }
    }
}
