/*
 * Maps a report type string to a new report data provider that reads through the given
 * DataAccessorsFactoryBase. GetReport tests the known types one after another, and the first match
 * wins. Any other type goes to the optional extension delegate passed to the constructor. Without
 * that delegate it is rejected.
 */
using System;
using ValteMex.NTM.BusinessLayer.Reports.Contracts;
using ValteMex.NTM.BusinessLayer.Reports.ReportDataProviders;
using ValteMex.NTM.Data;

namespace ValteMex.NTM.BusinessLayer.Reports
{
    public class DefaultReportDataProviderFactory: ReportDataProviderFactoryBase
    {
        /// <summary>
        /// Fallback for report types not built in; null when the parameterless constructor was
        /// used, which makes every unknown type throw.
        /// </summary>
        readonly Func<string, DataAccessorsFactoryBase, ReportDataProviderBase> factoryExtension;

        public DefaultReportDataProviderFactory()
        {
            factoryExtension = null;
        }

        /// <summary>
        /// The delegate receives only the type string and the accessor factory, never reportParams,
        /// and its result is returned as is, null included.
        /// </summary>
        public DefaultReportDataProviderFactory(Func<string, DataAccessorsFactoryBase, ReportDataProviderBase> extensionFunction)
        {
            factoryExtension = extensionFunction;
        }

        #region Overrides of ReportDataProviderFactoryBase

        public override ReportDataProviderBase GetReport(string reportType, DataAccessorsFactoryBase factory, params object[] reportParams)
        {
            // The == on strings compares by value, ordinally and case-sensitively, so "inventory"
            // does not match "Inventory".
            if (reportType == KnownReportTypes.InventoryReport)
            {
                return new InventoryReportDataProvider(factory);
            }

            if (reportType == KnownReportTypes.KnownConnectionsReport)
            {
                return new KnownConnectionsReportDataProvider(factory);
            }

            if (reportType == KnownReportTypes.SpanningTreeReport)
            {
                return new StpReportDataProvider(factory);
            }

            if (reportType == KnownReportTypes.SwitchPortsRepot)
            {
                return new SwitchPortsReportDataProvider(factory);
            }

            if (reportType == KnownReportTypes.SubnetsReport)
            {
                return new SubnetsReportDataProvider(factory);
            }

            if (reportType == KnownReportTypes.VlansReport)
            {
                return new VlanReportDataProvider(factory);
            }

            if (reportType == KnownReportTypes.ARPCahceReport)
            {
                return new ArpReportDataProvider(factory);
            }
            
            // The scheduled discovery report is the only built-in type that reads reportParams,
            // and only its first element.
            if (reportType == KnownReportTypes.ScheduledDiscoveryReport)
            {
                if (reportParams != null && reportParams.Length >= 1)
                {
                    ScheduledDiscoveryReportDataProvider reportDataProvider = new ScheduledDiscoveryReportDataProvider(factory);
                    // A DateTime sets Date and an int sets Id. Any other value sets neither, yet
                    // the provider is still returned; for example reportParams = { 42 } gives Id =
                    // 42 and leaves Date at its default.
                    if (reportParams[0] is DateTime)
                    {
                        reportDataProvider.Date = (DateTime) reportParams[0];
                    }
                    if (reportParams[0] is int)
                    {
                        reportDataProvider.Id = (int)reportParams[0];
                    }

                    return reportDataProvider;
                }

                // Reached when reportParams is null or empty.
                throw new ArgumentException("Wrong report parameters");
            }

            if (factoryExtension != null)
            {
                return factoryExtension(reportType, factory);
            }

            throw new ArgumentException(@"Unknown report type");
        }

        #endregion
    }
}
