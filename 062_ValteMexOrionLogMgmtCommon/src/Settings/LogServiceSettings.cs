/*
 * Declares the log services' configuration as one settings group, one property per setting. Each
 * property's Setting attribute gives its stored name, its default, a description, whether a server
 * may override it and which services it is tied to for restart. The class has no logic of its own.
 * Every setter is internal, so code outside this assembly can read the values but cannot assign
 * them. TimeSpan defaults are written as strings because attribute arguments must be compile-time
 * constants, and TimeSpan values are not.
 */
using System;

using ValteMex.Settings;

namespace ValteMex.Orion.LogMgmt.Common.Settings
{
    /// <summary>
    /// Every property below is declared under this one group key, while each keeps its own Name
    /// string within it.
    /// </summary>
    [SettingGroup("LogManagement.LogServices.Settings")]
    public class LogServiceSettings : SettingsBase, ILogServiceSettings
    {        
        /// <summary>
        /// Used as the default of SyslogLocalIpAddress, so that setting's value is not always a
        /// parsable IP address. Because this is a const, its value is copied into every assembly
        /// that references it, and changing it means rebuilding those assemblies too.
        /// </summary>
        public const string SyslogAnyLocalIpAddress = "ANY";
        
        #region RSyslog Node Cache Settings

        /// <summary>
        /// Defaults to false, while RejectUnmanagedNodes below defaults to true. The two node
        /// filters in this region start out in opposite states.
        /// </summary>
        [Setting(
            Name = "Cut Off Agent Nodes",
            Default = false,
            Description = "Setting to accept/reject messages from Orion Agent Nodes.",
            AllowServerOverride = true,
            ServiceRestartDependencies = new[] { "ValteMexSyslogService", "ValteMexTrapService" }
        )]
        public bool CutOffAgentNodes { get; internal set; }

        /// <summary>
        /// Defaults to true, so unmanaged nodes start out rejected. Like the rest of this region,
        /// it is tied to both the syslog and the trap service for restart.
        /// </summary>
        [Setting(
            Name = "Reject Unmanaged Nodes",
            Default = true,
            Description = "Setting accept/reject messages from Unmanaged Nodes.", 
            AllowServerOverride = true,
            ServiceRestartDependencies = new[] { "ValteMexSyslogService", "ValteMexTrapService" }
        )]
        public bool RejectUnmanagedNodes { get; internal set; }
        
        /// <summary>
        /// Defaults to true. The other mapping and lookup flags in this class, such as
        /// LookupNodesOnThisEngineOnly, default to false.
        /// </summary>
        [Setting(
            Name = "Use Packet Source Ip for Mapping",
            Default = true,
            Description = "Setting to enable / disable Orion Node Mapping based on Packet Source IP address.",
            AllowServerOverride = true,
            ServiceRestartDependencies = new[] { "ValteMexSyslogService", "ValteMexTrapService" }
        )]
        public bool UsePacketSourceIpForMapping { get; internal set; }

        /// <summary>
        /// "06:00:00" reads as six hours. With the five-minute refresh interval below, one cache
        /// lifetime spans 6 h / 5 min = 72 refresh periods.
        /// </summary>
        [Setting(
            Name = "Node Cache Duration",
            Default = "06:00:00",
            Description = "Node Cache Duration.",
            AllowServerOverride = true,
            ServiceRestartDependencies = new[] { "ValteMexSyslogService", "ValteMexTrapService" }
        )]
        public TimeSpan NodeCacheTimeOut { get; internal set; }
        
        /// <summary>
        /// "00:05:00" reads as five minutes. This is separate from NodeCacheCooldownPeriod further
        /// down, which defaults to ten seconds.
        /// </summary>
        [Setting(
            Name = "Node Cache Refresh Interval",
            Default = "00:05:00",
            Description = "Node Cache Refresh Interval.",
            AllowServerOverride = true,
            ServiceRestartDependencies = new[] { "ValteMexSyslogService", "ValteMexTrapService" }
        )]
        public TimeSpan NodeCacheRefreshInterval { get; internal set; }

        /// <summary>
        /// Defaults to 0. This restart list adds the log polling service to the syslog and trap
        /// services, so a change here touches all three.
        /// </summary>
        [Setting(
            Name = "Max degree of parallelism for message processing",
            Default = 0,
            Description = "Sets maximum allowed parallel threads in Message Processing (0 = auto, 999 = processor count)",
            AllowServerOverride = true,
            ServiceRestartDependencies = new[] { "ValteMexSyslogService", "ValteMexLogPollingService", "ValteMexTrapService" }
        )]
        public int MaxDegreeOfParallelism { get; internal set; }

        /// <summary>
        /// Defaults to 0. Unlike the parallelism setting above, the trap service is missing from
        /// this restart list; only the syslog and log polling services are named.
        /// </summary>
        [Setting(
            Name = "Buffers capacity for parsing and processing",
            Default = 0,
            Description = "Limits number of messages in internal buffers preventing growing service memory indefinitely. But it causes dropping messages, when the limit is reached! (0 = unlimited)",
            AllowServerOverride = true,
            ServiceRestartDependencies = new[] { "ValteMexSyslogService", "ValteMexLogPollingService" }
        )]
        public int BuffersCapacity { get; internal set; }

        #endregion

        /// <summary>
        /// The Name string here equals the property name, unlike the spaced names above. This has
        /// the widest restart list in the class: the module engine plus the syslog, trap and log
        /// polling services. "00:10:00" reads as ten minutes.
        /// </summary>
        [Setting(
            Name = "NodeChangesPeriodicalRefreshInterval",
            Default = "00:10:00",
            Description = "Periodical refresh interval of Node related informations in case PubSub notifications does not work.",
            AllowServerOverride = true,
            ServiceRestartDependencies = new[] { "OrionModuleEngine", "ValteMexSyslogService", "ValteMexTrapService", "ValteMexLogPollingService" }
        )]
        public TimeSpan NodeChangesPeriodicalRefreshInterval { get; internal set; }

        /// <summary>
        /// Ten minutes by default. It is tied for restart only to the module engine and the trap
        /// service.
        /// </summary>
        [Setting(
            Name = "SNMPCredentialsChangedPeriodicalRefreshInterval",
            Default = "00:10:00",
            Description = "Periodical refresh interval of Node Engine Changed in case PubSub notification about SNMPv3 credentials change does not work.",
            AllowServerOverride = true,
            ServiceRestartDependencies = new[] { "OrionModuleEngine", "ValteMexTrapService" }
        )]
        public TimeSpan SNMPCredentialsChangedPeriodicalRefreshInterval { get; internal set; }

        /// <summary>
        /// RetriesNumber, RetriesInterval and RetriesIntervalOnFail form one set. With the
        /// defaults, 10 retries 30 seconds apart cover 10 × 30 s = 300 s, or five minutes, before
        /// the backoff interval applies.
        /// </summary>
        [Setting(
            Name = "Connection Retry Attempts",
            Default = 10,
            Description = "The number of retries when the connection to Database or Feature Manager failed.",
            AllowServerOverride = true,
            ServiceRestartDependencies = new[] { "ValteMexSyslogService", "ValteMexTrapService" }
        )]
        public int RetriesNumber { get; internal set; }

        /// <summary>
        /// "00:00:30" reads as thirty seconds.
        /// </summary>
        [Setting(
            Name = "Connection Retry Interval",
            Default = "00:00:30",
            Description = "The interval between retries when connection to Database or Feature Manager failed.",
            AllowServerOverride = true,
            ServiceRestartDependencies = new[] { "ValteMexSyslogService", "ValteMexTrapService" }
        )]
        public TimeSpan RetriesInterval { get; internal set; }

        /// <summary>
        /// AllowServerOverride comes before Description here; named attribute arguments may appear
        /// in any order, so this changes nothing. The five-minute default equals the whole default
        /// fast-retry span computed above.
        /// </summary>
        [Setting(
            Name = "Connection Backoff Retry Interval",
            Default = "00:05:00",
            AllowServerOverride = true,
            Description = "The backoff retry interval after the initial retry attempts (RetriesNumber) reach the maximum. Default is 5 minute.",
            ServiceRestartDependencies = new[] { "ValteMexSyslogService", "ValteMexTrapService" }
        )]
        public TimeSpan RetriesIntervalOnFail { get; internal set; }
     
        /// <summary>
        /// Defaults to false.
        /// </summary>
        [Setting(
            Name = "Lookup Nodes On This Engine Only",
            Default = false,
            Description = "Setting to Lookup Nodes On This Engine Only.",
            AllowServerOverride = true,
                ServiceRestartDependencies = new[] { "ValteMexSyslogService", "ValteMexTrapService" }
        )]
        public bool LookupNodesOnThisEngineOnly { get; internal set; }

        /// <summary>
        /// Defaults to false.
        /// </summary>
        [Setting(
            Name = "Use Collector Endpoint",
            Default = false,
            Description = "Setting to enable/disable collector plugin to handle the message persistence.",
            AllowServerOverride = true,
                ServiceRestartDependencies = new[] { "ValteMexSyslogService", "ValteMexTrapService" }
        )]
        public bool UseCollectorEndpoint { get; internal set; }

        /// <summary>
        /// "00:05:00" reads as five minutes. This is the only setting in the class with no
        /// ServiceRestartDependencies list.
        /// </summary>
        [Setting(
            Name = "License Validator Expiration Interval",
            Default = "00:05:00",
            Description = "License Validator Expiration Interval.",
            AllowServerOverride = true
        )]
        public TimeSpan LicenseValidatorExpirationInterval { get; internal set; }

        /// <summary>
        /// "1.00:00:00" uses TimeSpan's d.hh:mm:ss form and reads as one day. With the one-minute
        /// retry interval below, a failed check is tried again after one minute instead of waiting
        /// a day.
        /// </summary>
        [Setting(
            Name = "Ensure Partitions Interval",
            Default = "1.00:00:00",
            Description = "How often partitions are checked and created.",
            AllowServerOverride = true,
            ServiceRestartDependencies = new[] { "ValteMexSyslogService", "ValteMexTrapService" }
        )]
        public TimeSpan EnsurePartitionsInterval { get; internal set; }

        /// <summary>
        /// "00:01:00" reads as one minute.
        /// </summary>
        [Setting(
            Name = "Ensure Partitions Retry Interval",
            Default = "00:01:00",
            Description = "When partitions should be checked and created if regular check fails.",
            AllowServerOverride = true,
            ServiceRestartDependencies = new[] { "ValteMexSyslogService", "ValteMexTrapService" }
        )]
        public TimeSpan EnsurePartitionsRetryInterval { get; internal set; }

        /// <summary>
        /// A plain count of days, not a TimeSpan, with a default of 30. The log polling service is
        /// included in this restart list along with syslog and trap.
        /// </summary>
        [Setting(
            Name = "Future Partition Days To Reserve",
            Default = 30,
            Description = "How many days in future to reserve for partition.",
            AllowServerOverride = true,
            ServiceRestartDependencies = new [] { "ValteMexSyslogService", "ValteMexTrapService", "ValteMexLogPollingService" }
        )]
        public int FuturePartitionDays { get; internal set; }


        #region RSyslog Settings
       
        /// <summary>
        /// The default is the constant above rather than an address literal.
        /// </summary>
        [Setting(
            Name = "Syslog Service listening IP Address",
            Default = SyslogAnyLocalIpAddress,
            Description = "The local IP address the syslog service is listening on.",
            AllowServerOverride = true,
            ServiceRestartDependencies = new[] { "ValteMexSyslogService" }
        )]
        public string SyslogLocalIpAddress { get; internal set; }

        /// <summary>
        /// 514 is the standard syslog port over UDP.
        /// </summary>
        [Setting(
            Name = "Syslog Service UDP listening port",
            Default = 514,
            Description = "The local UDP port the syslog service is listening on.",
            AllowServerOverride = true,
            ServiceRestartDependencies = new[] { "ValteMexSyslogService" }
        )]
        public int SyslogUdpListenPort { get; internal set; }

        /// <summary>
        /// Defaults to 1468, distinct from both the UDP port and the TLS port below.
        /// </summary>
        [Setting(
            Name = "Syslog Service TCP listening port",
            Default = 1468,
            Description = "The local TCP port the syslog service is listening on.",
            AllowServerOverride = true,
            ServiceRestartDependencies = new[] { "ValteMexSyslogService" }
        )]
        public int SyslogTcpListenPort { get; internal set; }

        /// <summary>
        /// 6514 is the standard port for syslog over TLS. It is kept separate from the plain TCP
        /// port above.
        /// </summary>
        [Setting(
            Name = "Syslog Service Secure TCP listening port",
            Default = 6514,
            Description = "The local TCP port the syslog service is listening using a connection secured with TLS.",
            AllowServerOverride = true,
            ServiceRestartDependencies = new[] { "ValteMexSyslogService" }
        )]
        public int SyslogTcpSecureListenPort { get; internal set; }

        /// <summary>
        /// This is the certificate the TLS listener presents as a server. The outbound forwarder's
        /// client certificate is set separately by SecureForwardingTlsClientCertificateName.
        /// </summary>
        [Setting(
            Name = "Syslog Service Secure TCP TLS Certificate Name",
            Default = "ValteMex-Orion",
            Description = "The name of the certificate that will be loaded by server Syslog service for TLS transactions. If blank, the default ValteMex certificate is used. A server certificate is required for TLS.",
            AllowServerOverride = true,
            ServiceRestartDependencies = new[] { "ValteMexSyslogService" }
        )]
        public string TlsServerCertificateName { get; internal set; }

        /// <summary>
        /// Defaults to false, while the three inbound client-certificate flags after it all default
        /// to true.
        /// </summary>
        [Setting(
            Name = "Syslog Service Secure TCP TLS Setting CheckRevocationErrors",
            Default = false,
            Description = "If true, a client certificate that does not have CLR enabled is still validated. If false the client certificate needs to have CLR enabled and it is checked against the Certificate Revocation List.",
            AllowServerOverride = true,
            ServiceRestartDependencies = new[] { "ValteMexSyslogService" }
        )]
        public bool TlsCheckClientCertificateRevocation { get; internal set; }

        /// <summary>
        /// Defaults to true.
        /// </summary>
        [Setting(
            Name = "Syslog Service Secure TCP TLS Setting IgnoreCertificateNameMismatch",
            Default = true,
            Description = "If true, a client certificate name that is not authenticated on the server side is still validated.",
            AllowServerOverride = true,
            ServiceRestartDependencies = new[] { "ValteMexSyslogService" }
        )]
        public bool TlsIgnoreClientCertificateNameMismatch { get; internal set; }

        /// <summary>
        /// Defaults to true.
        /// </summary>
        [Setting(
            Name = "Syslog Service Secure TCP TLS Setting IgnoreMissingCertificate",
            Default = true,
            Description = "If true, a client does not have to send a certificate in order to be validated. The connection will be encrypted but not trusted.",
            AllowServerOverride = true,
            ServiceRestartDependencies = new[] { "ValteMexSyslogService" }
        )]
        public bool TlsIgnoreMissingClientCertificate { get; internal set; }
      
        /// <summary>
        /// This Name begins "Secure Syslog TCP" where the three before it begin "Syslog Service
        /// Secure TCP". Each Name string is kept exactly as written.
        /// </summary>
        [Setting(
            Name = "Secure Syslog TCP TLS Setting IgnoreCertificateChainErrors",
            Default = true,
            Description = "If true, a client certificate with chain errors is still validated.",
            AllowServerOverride = true,
            ServiceRestartDependencies = new[] { "ValteMexSyslogService" }
        )]
        public bool TlsIgnoreClientCertificateChainErrors { get; internal set; }

        /// <summary>
        /// Outbound forwarding checks, where this service is the client. Unlike the inbound side, a
        /// server certificate with chain errors or a name mismatch, or a missing one, is rejected by
        /// default.
        /// </summary>
        [Setting(
            Name = "Secure Syslog Forwarding TCP TLS Setting CheckRevocationErrors",
            Default = false,
            Description = "If true, a server certificate that does not have CLR enabled is still validated. If false the server certificate needs to have CLR enabled and it is checked against the Certificate Revocation List.",
            AllowServerOverride = true,
            ServiceRestartDependencies = new[] { "ValteMexSyslogService" }
        )]
        public bool SecureForwardingTlsCheckServerCertificateRevocation { get; internal set; }

        [Setting(
            Name = "Secure Syslog Forwarding TCP TLS Setting IgnoreCertificateChainErrors",
            Default = false,
            Description = "If true, a server certificate with chain errors is still validated.",
            AllowServerOverride = true,
            ServiceRestartDependencies = new[] { "ValteMexSyslogService" }
        )]
        public bool SecureForwardingTlsIgnoreServerCertificateChainErrors { get; internal set; }

        [Setting(
            Name = "Secure Syslog Forwarding TCP TLS Setting IgnoreCertificateNameMismatch",
            Default = false,
            Description = "If true, a server certificate name that does not match the server certificate is still validated.",
            AllowServerOverride = true,
            ServiceRestartDependencies = new[] { "ValteMexSyslogService" }
        )]
        public bool SecureForwardingTlsIgnoreServerCertificateNameMismatch { get; internal set; }

        [Setting(
            Name = "Secure Syslog Forwarding TCP TLS Setting IgnoreMissingCertificate",
            Default = false,
            Description = "If true, a server does not have to send a certificate in order to be validated. The connection will be encrypted but not trusted.",
            AllowServerOverride = true,
            ServiceRestartDependencies = new[] { "ValteMexSyslogService" }
        )]
        public bool SecureForwardingTlsIgnoreMissingServerCertificate { get; internal set; }

        /// <summary>
        /// This is the client certificate for outbound forwarding, kept apart from
        /// TlsServerCertificateName, which the listener uses.
        /// </summary>
        [Setting(
            Name = "Secure Syslog Forwarding TCP TLS Certificate Name",
            Default = "",
            Description = "The name of the certificate that will be loaded by the Secure Syslog Forwarder for TLS transactions as client certificate. No certificate is sent if not supplied.",
            AllowServerOverride = true,
            ServiceRestartDependencies = new[] { "ValteMexSyslogService" }
        )]
        public string SecureForwardingTlsClientCertificateName { get; internal set; }
        
        /// <summary>
        /// A plain int of minutes, not a TimeSpan. With the default 5, a timestamp 3 minutes off
        /// the receiver's local or UTC time falls inside the window; one 7 minutes off does not.
        /// </summary>
        [Setting(
            Name = "Infer timezone within time window",
            Default = 5,
            Description = "If the receiving machine time is within this window for either local or utc time the timezone can be inferred",
            AllowServerOverride = true,
            ServiceRestartDependencies = new[] { "ValteMexSyslogService" }
        )]
        public int InferTimezoneWithinMinuteRange { get; internal set; }

        /// <summary>
        /// Works together with TcpMaximumLineLength below. With the defaults, a 2000-byte line over
        /// TCP is kept but truncated to 1498, and only a line longer than 32684 bytes ends the
        /// connection.
        /// </summary>
        [Setting(
            Name = "Maximum stored message size over TCP connection. Longer message will be truncated to specified size",
            Default = 1498,
            Description = "Maximum stored message size over TCP connection. Longer message will be truncated to specified size",
            AllowServerOverride = true,
            ServiceRestartDependencies = new[] { "ValteMexSyslogService" }
        )]
        public int TcpMaximumStoredMessageLength { get; internal set; }

        /// <summary>
        /// The threshold is counted in bytes, per its Name, and sits far above the stored-length
        /// default.
        /// </summary>
        [Setting(
            Name = "Drop TCP connection when message length in bytes is longer than",
            Default = 32684,
            Description = "Drop TCP connection when message length in bytes is longer than",
            AllowServerOverride = true,
            ServiceRestartDependencies = new[] { "ValteMexSyslogService" }
        )]
        public int TcpMaximumLineLength { get; internal set; }        
        
        #endregion

        #region RTrap - ValteMex.Orion.LogMgmt.TrapEngine settings.
        
        /// <summary>
        /// 162 is the standard SNMP trap port.
        /// </summary>
        [Setting(
            Name = "SNMP trap Service UDP listening port",
            Default = 162,
            Description = "The local UDP port the SNMP trap service is listening on.",
            AllowServerOverride = true,
            ServiceRestartDependencies = new[] { "ValteMexTrapService" }
        )]
        public int TrapUdpListenPort { get; internal set; }

        /// <summary>
        /// Defaults to 300, separate from the trap listening port.
        /// </summary>
        [Setting(
            Name = "SNMP trap Service UDP forward port",
            Default = 300,
            Description = "The local UDP port from which the SNMP trap service is forwarding messages.",
            AllowServerOverride = true,
            ServiceRestartDependencies = new[] { "ValteMexTrapService" }
        )]
        public int TrapUdpForwardPort { get; internal set; }

        /// <summary>
        /// Defaults to true, so OID lookup starts out enabled.
        /// </summary>
        [Setting(
            Name = "SNMP trap OID look up enabled",
            Default = true,
            Description = "Setting to enable/disable trap OID lookup",
            AllowServerOverride = true,
            ServiceRestartDependencies = new[] { "ValteMexTrapService" }
        )]
        public bool EnableGettingValueFromOid { get; internal set; }
        
        /// <summary>
        /// "00:30:00" reads as thirty minutes.
        /// </summary>
        [Setting(
            Name = "OID Cache Duration",
            Default = "00:30:00",
            Description = "OID Cache Duration.",
            AllowServerOverride = true,
            ServiceRestartDependencies = new[] { "ValteMexTrapService" }
        )]
        public TimeSpan OidCacheTimeOut { get; internal set; }

        /// <summary>
        /// "01:00:00" reads as one hour.
        /// </summary>
        [Setting(
            Name = "Trap Error Time Out",
            Default = "01:00:00",
            Description = "Trap Error Time Out.",
            AllowServerOverride = true,
            ServiceRestartDependencies = new[] { "ValteMexTrapService" }
        )]
        public TimeSpan TrapErrorTimeOut { get; internal set; }

        /// <summary>
        /// Defaults to false.
        /// </summary>
        [Setting(
           Name = "Load Oid Hashset",
           Default = false,
           Description = "Setting to enable/disable loading OID HashSet",
           AllowServerOverride = true,
           ServiceRestartDependencies = new[] { "ValteMexTrapService" }
        )]
        public bool LoadOidHashSet { get; internal set; }
        
        /// <summary>
        /// authNoPriv is the SNMPv3 security level with authentication but no privacy, meaning no
        /// encryption. Such traps are allowed by default.
        /// </summary>
        [Setting(
            Name = "Allow authNoPriv Traps",
            Default = true,
            Description = "Setting to allow/disallow authNoPriv Traps.",
            AllowServerOverride = true,
            ServiceRestartDependencies = new[] { "ValteMexTrapService" }
        )]
        public bool EnableAuthNoPrivTraps { get; internal set; }

        /// <summary>
        /// Defaults to 60 concurrent threads.
        /// </summary>
        [Setting(
            Name = "Maximal concurrent threads for MIB lookup",
            Default = 60,
            Description = "Maximal number of concurrent threads to lookup MIB OIDs.",
            AllowServerOverride = true,
            ServiceRestartDependencies = new[] { "ValteMexTrapService" }
        )]
        public int MaxConcurrentThreads { get; internal set; }

        /// <summary>
        /// "00:04:00" reads as four minutes.
        /// </summary>
        [Setting(
            Name = "MIB Plugin Connection Inactivity Time Out",
            Default = "00:04:00",
            Description = "Sets the timeout after which connections to MIB plugin are considered as old and freed.",
            AllowServerOverride = true,
            ServiceRestartDependencies = new[] { "ValteMexTrapService" }
        )]
        public TimeSpan MibPluginConnectionPoolTimeOut { get; internal set; }
        
        /// <summary>
        /// Used only by the trap service and separate from MaxDegreeOfParallelism above. Both
        /// default to 0.
        /// </summary>
        [Setting(
            Name = "Max degree of parallelism for parsing traps",
            Default = 0,
            Description = "Sets maximum allowed parallel threads in Trap Parsing (0 = auto)",
            AllowServerOverride = true,
            ServiceRestartDependencies = new[] { "ValteMexTrapService" }
        )]
        public int TrapParserMaxDegreeOfParallelism { get; internal set; }

        /// <summary>
        /// Kept as a hex string because attribute defaults must be constants.
        /// </summary>
        [Setting(
            Name = "SNMP Trap Engine ID for IP V4",
            Default = "4F72696F6E5472617053657276696365",
            Description = "IP V4 Trap Engine ID in Hex format.",
            AllowServerOverride = true,
            ServiceRestartDependencies = new[] { "ValteMexTrapService" }
        )]
        public string TrapEngineIdIpV4 { get; internal set; }

        /// <summary>
        /// Its default differs from the IPv4 engine ID above.
        /// </summary>
        [Setting(
            Name = "SNMP Trap Engine ID for IP V6",
            Default = "4F72696F6E547261705365727669636549507636",
            Description = "IP V6 Trap Engine ID in Hex format.",
            AllowServerOverride = true,
            ServiceRestartDependencies = new[] { "ValteMexTrapService" }
        )]
        public string TrapEngineIdIpV6 { get; internal set; }

        /// <summary>
        /// A plain int in megabytes, with a default of 100.
        /// </summary>
        [Setting(
            Name = "SNMP Trap Input Buffer in Megabytes",
            Default = 100,
            Description = "Setting this too low can result in trap packet loss and performance degradation",
            AllowServerOverride = true,
            ServiceRestartDependencies = new[] { "ValteMexTrapService" }
        )]
        public int TrapManagerInputBufferInMegabytes { get; internal set; }

        /// <summary>
        /// Defaults to 0, unlike the input buffer's 100.
        /// </summary>
        [Setting(
            Name = "SNMP Trap Output Buffer in Megabytes",
            Default = 0,
            Description = "Can be adjusted to increase performance of the SNMP inform output",
            AllowServerOverride = true,
            ServiceRestartDependencies = new[] { "ValteMexTrapService" }
        )]
        public int TrapManagerOutputBufferInMegabytes { get; internal set; }
        #endregion

        #region IPreserveSettings
        /// <summary>
        /// A string, so it can hold either an encoding name such as the default "utf-8" or a
        /// numeric code page.
        /// </summary>
        [Setting(
            Name = "The encoding type to use for Syslog messages.",
            Default = "utf-8",
            Description = "The encoding type to use for Syslog messages. Valid values include the encoding name or the code page numeric value. These values can be found at: https://docs.microsoft.com/en-us/dotnet/api/system.text.encoding",
            AllowServerOverride = true,
            ServiceRestartDependencies = new[] { "ValteMexSyslogService" }
        )]
        public string EncodingType { get; internal set; }

        /// <summary>
        /// Counted in characters, unlike the TCP limits above, which are byte-based. The default is
        /// 8192.
        /// </summary>
        [Setting(
            Name = "The maximum length of a Syslog message before truncation.",
            Default = 8192,
            Description = "The maximum character length of a Syslog message before truncation. Raising this value may incur a performance penalty, setting this too low risks excessive truncation of data.",
            AllowServerOverride = true,
            ServiceRestartDependencies = new[] { "ValteMexSyslogService" }
        )]
        public int MaxSyslogMessageLength { get; internal set; }

        /// <summary>
        /// A plain int of milliseconds; the default 500 is half a second.
        /// </summary>
        [Setting(
            Name = "Maximum amount of time in milliseconds to parse a Syslog message before timing out",
            Default = 500,
            Description = "Maximum amount of time in milliseconds to parse a Syslog message before timing out",
            AllowServerOverride = true,
            ServiceRestartDependencies = new[] { "ValteMexSyslogService" }
        )]
        public int SyslogRegExMatchTimeoutInMilliseconds { get; internal set; }
        
        #endregion


        /// <summary>
        /// "0:0:10" reads as ten seconds, because TimeSpan parsing accepts single-digit fields.
        /// </summary>
        [Setting(
            Name = "Node Cache Refresh cool down period",
            Default = "0:0:10",
            Description = "Every indication signals that cache should be refreshed but only during specified interval given by this setting is cache refreshed (if signaled).",
            AllowServerOverride = true,
            ServiceRestartDependencies = new[] { "ValteMexSyslogService", "ValteMexTrapService" }
        )]
        public TimeSpan NodeCacheCooldownPeriod { get; internal set; }


        #region ValteMex.Orion.LogMgmt.TrapEngine settings.

        /// <summary>
        /// "00:01:00" reads as one minute of sliding expiration.
        /// </summary>
        [Setting(
            Name = "Sliding expiration time for the cached trap packet queues",
            Default = "00:01:00",
            Description = "Cache sliding expiration time for the trap packet queues",
            AllowServerOverride = true,
            ServiceRestartDependencies = new[] { "ValteMexTrapService" }
        )]
        public TimeSpan TrapPacketQueueSlidingExpiration { get; internal set; }

        /// <summary>
        /// Works with the retry interval below. With the defaults, 3 retries 5 ms apart add about 3
        /// × 5 ms = 15 ms of waiting at most.
        /// </summary>
        [Setting(
            Name = "Maximal retry count for dequeuing trap packets",
            Default = 3,
            Description = "The maximal number of retry when dequeue packet from the cached trap packet queue.",
            AllowServerOverride = true,
            ServiceRestartDependencies = new[] { "ValteMexTrapService" }            
            )]
        public int PacketDequeueMaximalRetryCount { get; internal set; }

        /// <summary>
        /// A plain int of milliseconds, not a TimeSpan.
        /// </summary>
        [Setting(
            Name = "Retry internval for dequeuing trap packets",
            Default = 5,
            Description = "Retry internval in milliseconds for dequeuing trap packets.",
            AllowServerOverride = true,
            ServiceRestartDependencies = new[] { "ValteMexTrapService" } 
            )]
        public int PacketDequeueRetryIntervalInMilliseconds { get; internal set; }
        #endregion

        /// <summary>
        /// A plain int of seconds, so the default 300 means five minutes.
        /// </summary>
        [Setting(
            Name = "TcpStreamCacheSlidingExpirationInSeconds",
            Default = 300,
            Description = "Sliding expiration time in seconds for the cached TCP streams used for syslog forwarding. Setting to zero disables caching.",
            AllowServerOverride = true,
            ServiceRestartDependencies = new[] { "ValteMexSyslogService" }
        )]
        public int TcpStreamCacheSlidingExpirationInSeconds { get; internal set; }
    }
}
