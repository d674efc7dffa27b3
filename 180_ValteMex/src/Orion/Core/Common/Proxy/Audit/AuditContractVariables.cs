/*
 * Constant names for the audit header; the audit classes shown here repeat these values as string
 * literals.
 */
namespace ValteMex.Orion.Core.Common.Proxy.Audit
{
	internal static class AuditContractVariables
	{
		public const string Prefix = "audit";
		public const string NamespaceURI = "http://www.w3.org/2005/09/ws-audit";

		public static class ElementNames
		{
			public const string Audit = "Audit";
			public const string AccountID = "AccountID";
		}
	}
}
