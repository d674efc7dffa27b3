/*
 * Classifies a server as main poller, additional poller, additional website or free poller, with
 * None as the zero default. Members serialize by name.
 */
using System.Runtime.Serialization;

namespace ValteMex.Orion.Licensing.Contract
{
    [DataContract(Name = "OrionServerType", Namespace = ServiceContract.Namespace)]
    public enum OrionServerType
    {
        [EnumMember]
        None = 0,
        [EnumMember]
        MainPoller = 1,
        [EnumMember]
        AdditionalPoller = 2,
        [EnumMember]
        AdditionalWebsite = 3,
        [EnumMember]
        FreePoller = 4,
    }
}
