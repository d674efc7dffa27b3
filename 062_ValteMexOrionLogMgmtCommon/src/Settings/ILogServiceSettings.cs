/*
 * Exposes the log service's configuration as get-only properties, so consumers read settings
 * through this contract but cannot change them. The values cover node lookup and caching, retries,
 * partition upkeep, syslog and trap listeners, TLS checks on incoming and forwarded connections,
 * message limits, buffers and parallelism. Most durations are TimeSpan, but several are plain ints
 * whose unit appears only in the name, so a caller must convert them itself.
 */
using System;

namespace ValteMex.Orion.LogMgmt.Common.Settings
{
	public interface ILogServiceSettings
	{
		bool CutOffAgentNodes { get; }
		bool RejectUnmanagedNodes { get; }
		bool UsePacketSourceIpForMapping { get; }
		TimeSpan NodeCacheTimeOut { get; }
		TimeSpan NodeCacheRefreshInterval { get; }
		int RetriesNumber { get; }
		TimeSpan RetriesInterval { get; }
		TimeSpan RetriesIntervalOnFail { get; }
		bool LookupNodesOnThisEngineOnly { get; }
		bool UseCollectorEndpoint { get; }
		TimeSpan LicenseValidatorExpirationInterval { get; }
		TimeSpan EnsurePartitionsInterval { get; }
		TimeSpan EnsurePartitionsRetryInterval { get; }
		int FuturePartitionDays { get; }
		/// <summary>
		/// Held as a string rather than an IPAddress, so parsing and validation fall to whoever
		/// binds the listener.
		/// </summary>
		string SyslogLocalIpAddress { get; }
		int SyslogUdpListenPort { get; }
		int SyslogTcpListenPort { get; }
		int SyslogTcpSecureListenPort { get; }
		string TlsServerCertificateName { get; }
		bool TlsCheckClientCertificateRevocation { get; }
		bool TlsIgnoreClientCertificateNameMismatch { get; }
		bool TlsIgnoreMissingClientCertificate { get; }
		bool TlsIgnoreClientCertificateChainErrors { get; }
		bool SecureForwardingTlsCheckServerCertificateRevocation { get; }
		bool SecureForwardingTlsIgnoreServerCertificateNameMismatch { get; }
		bool SecureForwardingTlsIgnoreMissingServerCertificate { get; }
		bool SecureForwardingTlsIgnoreServerCertificateChainErrors { get; }
		string SecureForwardingTlsClientCertificateName { get; }
		int TrapUdpListenPort { get; }
		int TrapUdpForwardPort { get; }
		int InferTimezoneWithinMinuteRange { get; }
		bool EnableGettingValueFromOid { get; }
		TimeSpan OidCacheTimeOut { get; }
		TimeSpan TrapErrorTimeOut { get; }
		bool LoadOidHashSet { get; }
		bool EnableAuthNoPrivTraps { get; }
		int MaxConcurrentThreads { get; }
		TimeSpan MibPluginConnectionPoolTimeOut { get; }
		int TrapParserMaxDegreeOfParallelism { get; }
		string TrapEngineIdIpV4 { get; }
		string TrapEngineIdIpV6 { get; }
		/// <summary>
		/// These sizes are in megabytes, so converting to bytes needs a factor of 1024 * 1024; for
		/// example, 4 gives 4194304 bytes.
		/// </summary>
		int TrapManagerInputBufferInMegabytes { get; }
		int TrapManagerOutputBufferInMegabytes { get; }
		string EncodingType { get; }
		int MaxSyslogMessageLength { get; }
		/// <summary>
		/// Milliseconds as an int, unlike the TimeSpan durations elsewhere in this interface.
		/// </summary>
		int SyslogRegExMatchTimeoutInMilliseconds { get; }
		TimeSpan NodeCacheCooldownPeriod { get; }
		TimeSpan TrapPacketQueueSlidingExpiration { get; }
		int PacketDequeueMaximalRetryCount { get; }
		int PacketDequeueRetryIntervalInMilliseconds { get; }
		int TcpMaximumStoredMessageLength { get; }
		int TcpMaximumLineLength { get; }
		int TcpStreamCacheSlidingExpirationInSeconds { get; }
		int MaxDegreeOfParallelism { get; }
		int BuffersCapacity { get; }
		TimeSpan NodeChangesPeriodicalRefreshInterval { get; }
		TimeSpan SNMPCredentialsChangedPeriodicalRefreshInterval { get; }
	}
}
