/*
 * Enumerates connectivity outcomes, from Online and ProbablyOffline to specific failures such as
 * SSL, proxy, FIPS, security or a corrupt store, with None at zero as the default value. Members
 * serialize by name, so renaming one breaks existing peers.
 */
using System.Runtime.Serialization;

namespace ValteMex.Orion.Licensing.Contract
{
    [DataContract(Name = "OnlineState", Namespace = ServiceContract.Namespace)]
    public enum OnlineState
    {
        [EnumMember]
        None = 0,
        [EnumMember]
        Online = 1,
        [EnumMember]
        ProbablyOffline = 2,
        [EnumMember]
        FipsFailure = 3,
        [EnumMember]
        SslFailure = 4,
        [EnumMember]
        ProxyAuthenticationFailure = 5,
        [EnumMember]
        ProxyConfigurationFailure = 6,
        [EnumMember]
        GeneralNetworkFailure = 7,
        [EnumMember]
        CorruptStore = 8,
        [EnumMember]
        PrimaryLicenseServerOffline = 9,
        [EnumMember]
        SecurityFailure = 10,
    }
}
