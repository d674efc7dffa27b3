using System.Threading.Tasks;

namespace ValteMex.ApiProxyFactory.ProtocolSupport.Wcf.Factory
{
	/// <summary>
	/// Algorithm for construction of <see cref="IWcfEndpointDescriptor"/> for a concrete service described by TServiceDescriptor. There's an existing implementation of
	/// <see cref="IEndpointDescriptorProvider{TServiceDescriptor}"/> with similar role, but we need a strongly typed implementation to work with our
	/// already existing mechanisms for construction of <see cref="System.ServiceModel.ChannelFactory{TChannel}"/>.
	/// </summary>
	/// <typeparam name="TServiceDescriptor">Concrete type of a service descriptor. Usage of a proper type here is necessary to activate a wrapper
	/// around a strongly typed <see cref="IWcfEndpointDescriptorProvider{TServiceDescriptor}"/> to work with existing <see cref="IEndpointDescriptorProvider{TServiceDescriptor}"/>.</typeparam>
	public interface IWcfEndpointDescriptorProvider<in TServiceDescriptor>
    {
        /// <summary>
        /// May run asynchronously, for example to look up an endpoint. The result is passed through
        /// the wrapper in WcfApiProxyFactoryProvider, which neither checks it nor replaces a null
        /// result, so implementations should not return null.
        /// </summary>
        Task<IWcfEndpointDescriptor> GetEndpointDescriptorAsync(TServiceDescriptor serviceDescriptor);
    }
}
