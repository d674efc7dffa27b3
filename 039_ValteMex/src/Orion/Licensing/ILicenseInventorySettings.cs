/*
 * Declares two read-write boolean flags for license inventory settings.
 */
namespace ValteMex.Orion.Licensing
{
    public interface ILicenseInventorySettings
    {
        bool DisplayUninstalledProductEvaluations { get; set; }

        bool DisplayNonOrionProductLicenses { get; set; }
    }
}
