using System.Runtime.Serialization;

namespace ValteMex.Licensing.Gen4.Models
{
    /// <summary>
    /// Members have no explicit values, so they are numbered from 0 in declaration order. Inserting
    /// or reordering members shifts every later number. Any caller that stores or compares the
    /// integer would then read a different error. Add new codes at the end only. The data contract
    /// serializes members by name, but the numbers still matter to anything that persists or casts
    /// them.
    /// </summary>
    [DataContract(Namespace = "http://www.valtemex.com/2016/licensing")]
    public enum ErrorCode
    {
        /// <summary>
        /// None is 0, the default of any unset ErrorCode field. A freshly created result therefore
        /// reports no error until a code is assigned. The connectivity codes that follow are
        /// grouped by the failure stage of the connectivity test: unknown, DNS, port, SSL, proxy
        /// authentication and proxy configuration. UnableToParseUmid is the only member about input
        /// format rather than stores, node locking or communication.
        /// </summary>
        [EnumMember]
        None,

        /// <summary>
        /// Applies to primary licensing store actions.
        /// </summary>
        [EnumMember]
        LicenseStoreError,

        /// <summary>
        /// Applies to node locked activation failure scenarios.
        /// </summary>
        [EnumMember]
        NodeLockError,

        /// <summary>
        /// Applies to all online actions - using this means you should present the error as a communications error status.
        /// </summary>
        [EnumMember]
        OnlineOperationFailed,

        /// <summary>
        /// The error was relayed from the licensing server. Nothing you can do, the server didn't have a problem but rejected this request.
        /// </summary>
        [EnumMember]
        RelayedFromLicenseServer,

        /// <summary>
        /// Applies only to auto evaluation activation failures. RTM date failures usually mean that you attempted a deterministic installation prior to setting the RTM date.
        /// </summary>
        [EnumMember]
        RtmDateRequiredForActivation,

        /// <summary>
        /// When a license portrays itself as not supporting a given action...such as migration.
        /// </summary>
        [EnumMember]
        LicenseDoesNotSupportOperation,

        /// <summary>
        /// Stores for various a license types may be unmigrateable due to hard dependency on certain facilities that are not available in FIPS mode.
        /// </summary>
        [EnumMember]
        StoreIsNotCompatibleWithFips,

        /// <summary>
        /// The connectivity test failed with an unknown problem. Probably means the service or calling code was able to THINK there is a connection. 
        /// It may be possible that the network simply stopped working.
        /// </summary>
        [EnumMember]
        ConnectivityUnknownIssue,

        /// <summary>
        /// The connectivity test failed due to a DNS problem. The licensing service was unable to resolve the name of the services entry point (with the given proxy configuration)
        /// We will always attempt to clear the cache and perform the lookup with and without the proxies. This means that if you encounter this, you really cannot talk to the ValteMex 
        /// licensing service!
        /// </summary>
        [EnumMember]
        ConnectivityDns,


        /// <summary>
        /// The connectivity test failed because our destination server refused connections. Usually the result of email traffic being blocked, or firewalls preventing you from contacting
        /// outside your corporate network.
        /// </summary>
        [EnumMember]
        ConnectivityNoPortConnect,

        /// <summary>
        /// The connectivity test failed to establish a trust connection with the server. This could be the result of a proxy interfering with a secure connection, or some tool or application
        /// preventing the licensing web service from trusting the ValteMex.com server.
        /// </summary>
        [EnumMember]
        ConnectivitySsl,

        /// <summary>
        /// The proxy's credentials were rejected.
        /// </summary>
        [EnumMember]
        ConnectivityProxyAuthentication,

        /// <summary>
        /// The proxy type is not supported by the platform. There are few configuration options that are unusable and these will result in this error.
        ///
        /// On Windows, for example, you must configure the Internet Browser in use by the user running the software to have a proxy before specifying WinHttp reads "Internet Settings".
        /// </summary>
        [EnumMember]
        ConnectivityProxyConfiguration,

        /// <summary>
        /// A recognized protection identifier is improperly formed, that is the checksum doesn't match. You may want to avoid consuming passed UMIDs and force customers to supply the
        /// Umid classic in this case.
        /// </summary>
        [EnumMember]
        UnableToParseUmid,
        [EnumMember]
        DiskError,
        [EnumMember]
        NetworkProxyRequired,
        [EnumMember]
        NetworkUnableToConnect,
        [EnumMember]
        NetworkGeneralError,
        [EnumMember]
        NetworkCorporateProxyFailed,
        [EnumMember]
        NetworkServiceTimeout,
    }
}
