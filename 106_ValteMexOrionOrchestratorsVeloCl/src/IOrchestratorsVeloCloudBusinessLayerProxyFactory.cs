namespace ValteMex.Orion.Orchestrators.VeloCloud.Common
{
    /// <summary>
    /// Makes proxies to the VeloCloud business layer found through the Service Directory.
    /// </summary>
    public interface IOrchestratorsVeloCloudBusinessLayerProxyFactory : IBusinessLayerProxyFactory<IOrchestratorsVeloCloudBusinessLayerService>
    {
    }
}
