/*
 * Carries the caller's account id across WCF calls in an Audit SOAP header. On the client side
 * BeforeSendRequest attaches the id from AccountContext; on the service side AfterReceiveRequest
 * reads the header into the thread-static UserContext and BeforeSendReply clears it, so code on
 * that thread sees the account during the operation.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.Indications;

namespace ValteMex.Orion.Core.Common.Proxy.Audit
{
	public class AuditMessageInspector : IClientMessageInspector, IDispatchMessageInspector
	{
		/// <summary>
		/// Each thread has its own value, holding the account only between AfterReceiveRequest and
		/// BeforeSendReply on that thread.
		/// </summary>
		[ThreadStatic]
		public static string UserContext;

		private static readonly Log log = new Log();

		/// <summary>
		/// Registers the UserContext getter with AccountContext.GetContextAccountID once, when the
		/// type is first used.
		/// </summary>
		static AuditMessageInspector()
		{
			AccountContext.GetContextAccountID += GetAccountIDFromAuditMessageInspector;
		}

		private static string GetAccountIDFromAuditMessageInspector()
		{
			if (UserContext != null)
			{
				return UserContext;
			}

			return null;
		}

		#region IClientMessageInspector Members

		public object BeforeSendRequest(
			ref Message request,
			IClientChannel channel)
		{
			var header = new AuditContract();
			header.AccountID = AccountContext.GetAccountID();
			var soapHeader = MessageHeader.CreateHeader("Audit", "http://www.w3.org/2005/09/ws-audit", header);
			request.Headers.Add(soapHeader);
			return null;
		}

		#endregion

		#region IDispatchMessageInspector Members

		public object AfterReceiveRequest(ref Message request, IClientChannel channel, InstanceContext instanceContext)
		{
			int headerIndex = request.Headers.FindHeader("Audit", "http://www.w3.org/2005/09/ws-audit");

			var accountID = string.Empty;

			if (headerIndex > -1)
			{
				request.Headers.UnderstoodHeaders.Add(request.Headers[headerIndex]);

				AuditContract header = AuditContract.GetHeaderFromIncomeMessage();

				if (header != null)
				{
					accountID = header.AccountID;
				}
			}

			// A missing header, a lookup that returns null or an empty AccountID all fall back to
			// SYSTEM.
			if (string.IsNullOrEmpty(accountID))
			{
				accountID = "SYSTEM";
			}

			log.DebugFormat("Setting accountId = '{0}'", accountID);
			UserContext = accountID;

			return null;
		}

		public void AfterReceiveReply(ref Message reply, object correlationState)
		{
		}

		public void BeforeSendReply(ref Message reply, object correlationState)
		{
			UserContext = null;
		}

		#endregion
	}
}
