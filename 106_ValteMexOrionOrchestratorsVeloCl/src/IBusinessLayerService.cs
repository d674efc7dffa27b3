namespace ValteMex.Orion.Orchestrators.VeloCloud.Common
{
    /// <summary>
    /// A business-layer service contract that <see cref="IBusinessLayerProxyFactory{TBusinessLayerService}"/>
    /// makes proxies for.
    /// </summary>
    public interface IBusinessLayerService
    {
    }
}
