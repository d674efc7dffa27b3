/*
 * Declares creation of feature provider service instances, which are disposable.
 */
namespace ValteMex.Orion.Feature.Client.Service
{
    public interface IFeatureProviderServiceFactory
    {
        IFeatureProviderService Create();
    }
}
