/*
 * Resolves the current account ID by asking a chain of sources in order, and falls back to
 * "SYSTEM" when none of them yields a value.
 */
using System;
using System.ServiceModel;

using ValteMex.Orion.Core.Common.Proxy.Audit;

namespace ValteMex.Orion.Core.Common.Indications
{
	public static class AccountContext
	{
		public static event Func<string> GetContextAccountID;

		/// <summary>
		/// Registration order is lookup order, so the audit inspector's user context is tried
		/// before the WCF security context.
		/// </summary>
		static AccountContext()
		{
			AccountContext.GetContextAccountID += AccountContext.GetAccountIDFromAuditMessageInspector;
			AccountContext.GetContextAccountID += AccountContext.GetAccountIDFromServiceSecurityContext;
		}

		public static string GetAccountID()
		{
			string result = null;
			foreach (Func<string> indicationSource in GetContextAccountID.GetInvocationList())
			{
				result = indicationSource();
				// The first non-null answer wins, even an empty string, which the check below then
				// turns into "SYSTEM".
				if (result != null)
					break;
			}

			if (String.IsNullOrEmpty(result))
			{
				result = "SYSTEM";
			}

			return result;
		}

		private static string GetAccountIDFromServiceSecurityContext()
		{
			ServiceSecurityContext context = null;
			try
			{
				context = ServiceSecurityContext.Current;
			}
			catch (ObjectDisposedException)
			{
			}

			if (context != null 
				&& context.PrimaryIdentity != null)
				return context.PrimaryIdentity.Name;
			return null;
		}

		private static string GetAccountIDFromAuditMessageInspector()
		{
			if (AuditMessageInspector.UserContext != null)
				return AuditMessageInspector.UserContext;
			return null;
		}
	}
}
