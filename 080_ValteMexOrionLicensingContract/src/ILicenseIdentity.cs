/*
 * Internal key, version, product and amount members implemented by both License and
 * LicenseIdentity.
 */
namespace ValteMex.Orion.Licensing.Contract
{
    internal interface ILicenseIdentity
    {
        string LicenseKey { get; set; }
        int LicenseVersion { get; set; }
        string ProductName { get; set; }
        int? AmountToActivate { get; set; }
    }
}
