/*
 * Holds the period and net object values that ReportBase writes into its report headers and XML
 * summary. ReportBase does not read NetObjectID.
 */
using System;

namespace ValteMex.Orion.Core.Web.Reporting
{
    public class ReportSettings
    {
        public ReportSettings()
        { }

        public string Period { get; set; }
        public DateTime PeriodBegin { get; set; }
        public DateTime PeriodEnd { get; set; }
        public int NetObjectID { get; set; }
        public string NetObjectName { get; set; }
    }
}
