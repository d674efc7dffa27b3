/*
 * Carries a license, an optional replacement license and a status for an online license check
 * phase event; the properties can be set only through the constructors.
 */
using System;
using ValteMex.Licensing.Framework.LARW;

namespace ValteMex.Licensing.Framework
{
    public class OnlineLicenseCheckPhaseEventArgs : EventArgs
    {
        public OnlineLicenseCheckPhaseEventArgs() { }

        /// <summary>
        /// NewLicense is null when built through this overload, and the parameterless constructor
        /// leaves all three properties at their defaults.
        /// </summary>
        public OnlineLicenseCheckPhaseEventArgs(IProductLicense license, LicenseStatus licenseStatus)
            : this(license, null, licenseStatus) { }

        public OnlineLicenseCheckPhaseEventArgs(IProductLicense license, IProductLicense newLicense, LicenseStatus licenseStatus) : this()
        {
            License = license;
            NewLicense = newLicense;
            LicenseStatus = licenseStatus;
        }

        public IProductLicense License {get; private set;}
        public IProductLicense NewLicense { get; private set; }
        public LicenseStatus LicenseStatus { get; private set; }
    }
}
