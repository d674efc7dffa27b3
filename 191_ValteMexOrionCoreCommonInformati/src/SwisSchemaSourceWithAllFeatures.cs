/*
 * Supplies a SwisSchemaSource that passes the fixed option "WITH AllFeatures" to its base, and the
 * one-argument constructor defaults the identity to SwisUserIdentityHttpContext.
 */
namespace ValteMex.Orion.Core.Common.InformationService
{
	public class SwisSchemaSourceWithAllFeatures : SwisSchemaSource
	{
		public SwisSchemaSourceWithAllFeatures(IInformationServiceProxyCreator proxyCreator) : this(proxyCreator, new SwisUserIdentityHttpContext())
		{
		}

		public SwisSchemaSourceWithAllFeatures(IInformationServiceProxyCreator proxyCreator, ISwisUserIdentity swisIdentity) : base(proxyCreator, swisIdentity, "WITH AllFeatures")
		{
		}
	}
}
