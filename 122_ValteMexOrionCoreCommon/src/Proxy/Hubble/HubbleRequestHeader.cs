using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace ValteMex.Orion.Core.Common.Proxy.Hubble
{
    /// <summary>
    /// Stores the data that should be transmitted with requests to all WCF requests.
    /// </summary>
    [DataContract(Name = "HubbleRequest", Namespace = "http://schemas.valtemex.com/2008/Core")]
    internal class HubbleRequestHeader
    {
        /// <summary>
        /// Returns an instance of HubbleRequestHeader from the current OperationContext.
        /// Returns null if not found.
        /// </summary>
        public static HubbleRequestHeader GetHeaderFromIncomingMessage()
        {
            MessageHeaders headers = OperationContext.Current.IncomingMessageHeaders;
            return (from uheader in headers
                    where uheader.Name == "HubbleRequest" && uheader.Namespace == "http://schemas.valtemex.com/2008/Core"
                    select headers.GetHeader<HubbleRequestHeader>(uheader.Name, uheader.Namespace)).
                    FirstOrDefault();
        }
    }
}
