/*
 * Certificate validator built on the base class's AlwaysPassCallback, and ToString reports that
 * callback's name.
 */
using System.Net.Security;

namespace ValteMex.Orion.Security.Validation
{
	public class AlwaysPassValidator : CertificateValidatorBase
	{
		public AlwaysPassValidator() :
			base(AlwaysPassCallback)
		{
		}

		public override string ToString()
		{
			return "AlwaysPassCallback";
		}
	}
}
