/*
 * Outcomes of CertificateHelper.ValidateForHost, from exact hostname match down to no match.
 */
namespace ValteMex.Orion.ActiveDiagnostics.Common.WindowsSecurityInfrastructure
{
	public enum CertificateHostValidationResult
	{
		Internal,

		FQDN,

		Wildcard,

		NotMatch
	}
}
