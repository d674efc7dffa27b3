namespace ValteMex.Orion.ActiveDiagnostics.Common.Constants
{
	/// <summary>
	/// Key is opened under each HKEY_USERS subkey. For State, only UnsuggestedRevocationValue and
	/// CorrectRevocationValue pass the check.
	/// </summary>
	internal static class Parameters
	{
		// Publisher Certificate Revocation
		internal static class PublisherCertificateRevocation
		{
			// Registry key relative to the user root key containing value pertinent to the issue.
			internal const string Key = @"SOFTWARE\Microsoft\Windows\CurrentVersion\WinTrust\Trust Providers\Software Publishing";

			/// <summary>
			/// Name of the value of type DWORD determining publisher certificate chain validation for signed programs.
			/// </summary>
			internal const string Value = "State";

			/// <summary>
			/// Default revocation value recommended by Microsoft to total disable the revocation.
			/// For more information see: http://support.citrix.com/article/CTX117803. This is Windows default value.
			/// </summary>
			internal const int UnsuggestedRevocationValue = 146432;

			/// <summary>
			/// The correct revocation value recommended by Microsoft to partially disable the revocation.
			/// For more information see: http://support.citrix.com/article/CTX117803. This is ValteMex recommended value.
			/// </summary>
			internal const int CorrectRevocationValue = 65536;
		}
	}
}
