using System.ServiceModel.Description;

namespace ValteMex.ApiProxyFactory.ProtocolSupport.Wcf
{
	/// <summary>
	/// Two-way mapping between discovered WCF endpoints and endpoint descriptors.
	/// Map(ServiceEndpoint, ServiceDescription) returns null when the endpoint cannot be described,
	/// so callers must check for null before building a channel factory. Map{TContract} throws
	/// NotSupportedException instead. A descriptor produced by one direction is expected to map
	/// back to an equivalent endpoint for the same contract.
	/// </summary>
	public interface IWcfConnectionDescriptorToServiceEndpointMapper
	{
		/// <summary>
		/// Maps <see cref="ServiceEndpoint"/> to <see cref="IWcfEndpointDescriptor"/>. This can be useful when discovering WCF API endpoints via MEX metadata and constructing
		/// appropriate <see cref="IWcfEndpointDescriptor"/> that describes the discovered <see cref="ServiceEndpoint"/>. If the mapper can't map the <see cref="ServiceEndpoint"/>
		/// to a <see cref="IWcfEndpointDescriptor"/>, a <see cref="System.ServiceModel.ChannelFactory{TChannel}"/> can't even be constructed and this calls to <see cref="Map{TContract}"/>
		/// are pointless.
		/// </summary>
		/// <param name="serviceEndpoint">A <see cref="ServiceEndpoint"/> to map to a concrete implementation of <see cref="IWcfEndpointDescriptor"/></param>
		/// <param name="serviceDescription">A <see cref="ServiceDescription"/> encapsulating <see cref="ServiceEndpoint"/> instance. This parameter might be optional in future
		/// versions.</param>
		/// <returns>A mapped <see cref="IWcfEndpointDescriptor"/>or <code>null</code> when mapping fails.</returns>
		IWcfEndpointDescriptor Map(ServiceEndpoint serviceEndpoint, ServiceDescription serviceDescription);

		/// <summary>
		/// Converts an instance of a concrete <see cref="IWcfEndpointDescriptor"/> into a <see cref="System.ServiceModel.ChannelFactory{TChannel}"/>
		/// initialized with an instance of <see cref="ServiceEndpoint"/> by taking in account binding/security protocol and credentials
		/// encapsulated in concrete <see cref="IWcfEndpointDescriptor"/>.
		/// </summary>
		/// <typeparam name="TContract">A type of a WCF contract to create a <see cref="System.ServiceModel.ChannelFactory{TChannel}"/> for.</typeparam>
		/// <param name="endpointDescriptor">An instance of a concrete <see cref="IWcfEndpointDescriptor"/> description the <see cref="ServiceEndpoint"/>.</param>
		/// <returns>An instance of a <see cref="ServiceEndpoint"/>.</returns>
		/// <exception cref="System.NotSupportedException">When <see cref="IWcfEndpointDescriptor"/> can't be mapped to a  <see cref="ServiceEndpoint"/></exception>
		ServiceEndpoint Map<TContract>(IWcfEndpointDescriptor endpointDescriptor);
	}
}
