/*
 * Contract for producing license server client instances on demand.
 */
namespace ValteMex.Orion.Licensing.Client
{
    public interface ILicenseServerClientFactory
    {
        ILicenseServerClient Create();
    }
}
