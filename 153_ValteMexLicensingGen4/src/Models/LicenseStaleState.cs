using System;
using System.Collections.Generic;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Store;

namespace ValteMex.Licensing.Gen4.Models
{
    /// <summary>
    /// Licenses due for an online check, the containers they sit in, and when the next scan is due.
    /// </summary>
    public class LicenseStaleState
    {
        public List<ILicenseDetail> Licenses { get; set; } = new List<ILicenseDetail>();

        public LicenseContainerReference[] ContainerReferences { get; set; } = new LicenseContainerReference[0];

        public DateTime? NextScan { get; set; }
    }
}
