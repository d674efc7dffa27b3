/*
 * Carries the account ID from a WS-Audit SOAP message header. GetHeaderFromIncomeMessage must run
 * inside a WCF operation, since it reads OperationContext.Current. It scans only headers already
 * marked as understood and deserializes the first one named Audit in the WS-Audit namespace,
 * returning null when none matches.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace ValteMex.Orion.Core.Common.Proxy.Audit
{
    [DataContract(Name = "Audit", Namespace = "http://www.w3.org/2005/09/ws-audit")]
    public sealed class AuditContract
    {
        private string accountId;
        [DataMember(Name = "AccountID")]
        public string AccountID
        {
            get
            {
                return accountId;
            }
            set
            {
                accountId = value;
            }
        }

        public static AuditContract GetHeaderFromIncomeMessage()
        {
            var headers = OperationContext.Current.IncomingMessageHeaders;

            foreach (MessageHeaderInfo header in headers.UnderstoodHeaders)
            {
                if (header.Name == "Audit" && header.Namespace == "http://www.w3.org/2005/09/ws-audit")
                {
                    return headers.GetHeader<AuditContract>(header.Name, header.Namespace);
                }
            }
            return null;
        }
    }
}
