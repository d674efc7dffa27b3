/*
 * Data contract for the Audit SOAP header, which carries one AccountID, plus a lookup of that
 * header in the current incoming message.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Proxy.Audit
{
	[DataContract(Name = "Audit", Namespace = "http://www.w3.org/2005/09/ws-audit")]
	public sealed class AuditContract
	{
		private string accountId = null;

		[DataMember(Name = "AccountID")]
		public string AccountID
		{
			get { return accountId; }
			set { accountId = value; }
		}

		public static AuditContract GetHeaderFromIncomeMessage()
		{
			MessageHeaders headers = OperationContext.Current.IncomingMessageHeaders;
			// Only understood headers are scanned, which is why AfterReceiveRequest marks the
			// Audit header understood before calling this; no match returns null.
			foreach (MessageHeaderInfo info in headers.UnderstoodHeaders)
			{
				if (info.Name != "Audit") continue;
				if (info.Namespace != "http://www.w3.org/2005/09/ws-audit") continue;

				return headers.GetHeader<AuditContract>(info.Name, info.Namespace);
			}

			return null;
		}
	}
}
