/*
 * Supplies the ReportDefinitions table name, plus the Orion.Report source and
 * Orion.ReportsCustomProperties target entity names, to the inherited InlineCustomPropertyDAL.
 */
namespace ValteMex.Orion.Core.Common.DALs
{
    public class ReportsCustomPropertyDAL : InlineCustomPropertyDAL
    {
        protected override string TableName => "ReportDefinitions";
        protected override string TargetEntityName => "Orion.ReportsCustomProperties";
        protected override string SourceEntityName => "Orion.Report";
    }
}
