namespace ValteMex.ApiProxyFactory.ProtocolSupport.Wcf
{
	/// <summary>
	/// Mimics System.ServiceModel.Description.MessageCredentialType enum and provides all client authentication mode supported by the System.ServiceModel.ChannelFactory setup 
	/// abstracted by <see cref="ClientCredentialType"/>.
	/// </summary>
	public enum ClientAuthenticationMode
	{
		/// <summary>
		/// Set when the transport carries no security and there is no message security.
		/// </summary>
		None,
		OverTransport,
		/// <summary>
		/// Set only for secure conversation message security.
		/// </summary>
		WithMessage
	}
}
