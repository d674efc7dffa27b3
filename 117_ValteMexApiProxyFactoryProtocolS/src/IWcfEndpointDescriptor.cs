namespace ValteMex.ApiProxyFactory.ProtocolSupport.Wcf
{
    /// <summary>
    /// Endpoint descriptor of a WCF service endpoint, mapped to a <see cref="System.ServiceModel.Description.ServiceEndpoint"/>
    /// by <see cref="IWcfConnectionDescriptorToServiceEndpointMapper"/>.
    /// </summary>
    public interface IWcfEndpointDescriptor : IEndpointDescriptor
    {
    }
}
