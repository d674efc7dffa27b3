using System.Collections.Generic;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Larw;

namespace ValteMex.Licensing.Gen4.Models
{
    internal class TelemetryTaskState
    {
        public string ClientId { get; set; }
        public List<ILicenseDetail> Licenses { get; set; }
        public List<Facet> Facets { get; set; }
        public TelemetryLastKnownState? ResultingState { get; set; }
    }
}
