/*
 * Carries an account ID across WCF calls. On the client, each outgoing request gets an "Audit"
 * header holding the current account ID. On the service, that header is read and the ID is stored
 * in the thread-static UserContext for the call, defaulting to "SYSTEM". BeforeSendReply clears
 * the value before the reply goes out.
 */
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
        /// Each thread has its own value, so only code running on the thread that received the
        /// request sees it. The value lasts until BeforeSendReply resets it.
        /// </summary>
        [System.ThreadStatic] 
        public static string UserContext = null;
        private static readonly Log log = new Log();
        public object BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            AuditContract contract = new AuditContract()
            {
                AccountID = AccountContext.GetAccountID(),
            };

            MessageHeader h = MessageHeader.CreateHeader("Audit", "http://www.w3.org/2005/09/ws-audit", contract);
            request.Headers.Add(h);

            return null;
        }

        public object AfterReceiveRequest(ref Message request, IClientChannel channel, InstanceContext instanceContext)
        {

            // FindHeader returns -1 when the request has no audit header.
            int index = request.Headers.FindHeader("Audit", "http://www.w3.org/2005/09/ws-audit");

            string accountId = string.Empty;
            if (index > -1)
            {
                // Marking the header as understood keeps WCF from faulting the message if the
                // header is flagged mustUnderstand.
                request.Headers.UnderstoodHeaders.Add(request.Headers[index]);
                AuditContract contract = AuditContract.GetHeaderFromIncomeMessage();

                if (contract != null)
                    accountId = contract.AccountID;
            }

            // A missing header, a null contract or an empty AccountID all become "SYSTEM".
            if (string.IsNullOrEmpty(accountId))
                accountId = @"SYSTEM";

            log.DebugFormat("Setting accountId = '{0}'", accountId);

            UserContext = accountId;

            return null;
        }

        public void AfterReceiveReply(ref Message reply, object correlationState)
        {
        }

        public void BeforeSendReply(ref Message reply, object correlationState)
        {
            UserContext = null;
        }
    }
}
