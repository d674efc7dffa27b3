/*
 * Exposes a single flag saying whether endpoints are hosted in Internet Information Services.
 */
namespace ValteMex.Orion.PubSub.Implementation
{
    public interface IEndpointEnvironmentConfiguration
    {
        bool IsInternetInformationServiceHost { get; }
    }
}
