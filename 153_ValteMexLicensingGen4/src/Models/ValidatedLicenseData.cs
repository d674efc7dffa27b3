using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Store;

namespace ValteMex.Licensing.Gen4.Models
{
    /// <summary>
    /// A stored license entry with its decoded license and whether it passed validation.
    /// </summary>
    public class ValidatedLicenseData
    {
        public bool IsValid { get; set; }

        public LicenseContainerEntry ContainerEntry { get; set; }

        public ILicense Details { get; set; }
    }
}
