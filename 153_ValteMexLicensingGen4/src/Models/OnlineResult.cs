using System;
using ValteMex.Licensing.Gen4.Interfaces;

namespace ValteMex.Licensing.Gen4.Models
{
    /// <summary>
    /// Outcome of one online operation for one license.
    /// </summary>
    public class OnlineResult
    {
        public bool Success { get; set; }

        public ILicenseDetail License { get; set; }

        public ILicenseDetail NewLicense { get; set; }

        public Exception LastError { get; set; }
    }
}
