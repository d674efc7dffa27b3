namespace ValteMex.ApiProxyFactory.ProtocolSupport.Wcf
{
	/// <summary>
	/// Mimics System.ServiceModel.Description.ClientCredentialType enum and provides all client credential types supported by the System.ServiceModel.ChannelFactory setup.
	/// </summary>
	public enum ClientCredentialType

	{
		/// <summary>
		/// Paired with ClientAuthenticationMode.None.
		/// </summary>
		None,
		Windows,
		UserName,
		/// <summary>
		/// Used for both SSL stream transport and X.509 message credentials.
		/// </summary>
		Certificate
	}
}
