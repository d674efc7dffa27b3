using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace ValteMex.Orion.Core.Common.Proxy.I18N
{
    /// <summary>
    /// The WS-I18N "International" SOAP header that carries the caller's locale.
    /// </summary>
    [DataContract(Name = I18NContractVariables.ElementNames.International, Namespace = I18NContractVariables.NamespaceURI)]
    public sealed class I18NContract
    {
        [DataMember(Name = I18NContractVariables.ElementNames.Locale)]
        public string Locale { get; set; }

        public static I18NContract GetHeaderFromIncomeMessage()
        {
            MessageHeaders headers = OperationContext.Current.IncomingMessageHeaders;
            foreach (MessageHeaderInfo info in headers.UnderstoodHeaders)
            {
                if (info.Name != I18NContractVariables.ElementNames.International) continue;
                if (info.Namespace != I18NContractVariables.NamespaceURI) continue;

                return headers.GetHeader<I18NContract>(info.Name, info.Namespace);
            }

            return null;
        }
    }
}
