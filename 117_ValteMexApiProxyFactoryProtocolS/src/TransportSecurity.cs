namespace ValteMex.ApiProxyFactory.ProtocolSupport.Wcf
{
	/// <summary>
	/// Mimics SecurityMode enumeration, however, in order to be compatible with the SecurityMode.Message, this enum
	/// distincts between present transport security layer algorithms.
	/// </summary>
	public enum TransportSecurity
	{
		/// <summary>
		/// Set when no stream security element is found in the binding.
		/// </summary>
		None,
		WindowsStream,
		/// <summary>
		/// Reported for SslStreamSecurityBindingElement; any other stream upgrade is rejected
		/// during mapping rather than given a value here.
		/// </summary>
		SslStream,
	}
}
