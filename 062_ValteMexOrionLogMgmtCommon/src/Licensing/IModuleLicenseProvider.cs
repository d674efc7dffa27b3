/*
 * Supplies the module license, a check method and a validity flag.
 */
using ValteMex.Orion.Core.Common;

namespace ValteMex.Orion.LogMgmt.Common.Licensing
{
    public interface IModuleLicenseProvider
    {
        IModuleLicense GetModuleLicense();

        void CheckLicense();

        bool IsLicenseValid { get; }
    }
}
