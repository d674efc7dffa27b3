/*
 * Base for factories that return a report data provider for a report type name.
 */
using ValteMex.NTM.BusinessLayer.Reports.Contracts;
using ValteMex.NTM.Data;

namespace ValteMex.NTM.BusinessLayer.Reports
{
    public abstract class ReportDataProviderFactoryBase
    {
        public abstract ReportDataProviderBase GetReport(string reportType, DataAccessorsFactoryBase factory, params object[] reportParams);
    }
}
