/*
 * Validates certificates by exact match against whatever certificate a new
 * AgentCertificateProvider supplies.
 */
using System.IdentityModel.Selectors;
using ValteMex.Orion.Security;

namespace ValteMex.Orion.Channels.Security
{
	public class AgentCertificateValidator : X509CertificateEqualityValidator
	{
		public AgentCertificateValidator() : base(new AgentCertificateProvider())
		{
		}
	}
}
