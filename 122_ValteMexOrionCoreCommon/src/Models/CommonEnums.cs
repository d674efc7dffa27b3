/*
 * Shared enums for nodes, discovery, topology, custom properties and SNMP settings, plus a string
 * mirror of node subtypes and a generic ID interface. Those marked DataContract travel over WCF
 * under the given names and namespace, so their member names form a wire contract; the others
 * number members by declaration order unless a value is set.
 */
using System;
using System.Runtime.Serialization;
using ValteMex.Internationalization;

namespace ValteMex.Orion.Core.Common.Models
{
	using Strings = ValteMex.Orion.Core.Common.Strings;

	#region Node-related enums
    /// <summary>
    /// Numbering starts at 1, so Started is 1 and Finished is 6; zero is not a named status.
    /// </summary>
    [Serializable]
	public enum StartImportStatus
	{
		Started = 1,
		NothingToImport,
		OldResults,
		Failed,
		LicenseExceeded,
		Finished
	}

	/// <summary>
	/// Each member carries EnumMember, so WCF serializes it by name; a member added without it
	/// cannot be sent.
	/// </summary>
	[DataContract(Name="VMInfrastructureType", Namespace="http://schemas.valtemex.com/2008/Core")]
	public enum VMInfrastructureType
	{
		[EnumMember]VirtualCenter,
		[EnumMember]ESX,
		[EnumMember]Unknown
	}

	[DataContract(Name = "VMwareHostStatus", Namespace = "http://schemas.valtemex.com/2008/Core")]
	public enum VMwareHostStatus
	{
		[EnumMember]Unknown,
		[EnumMember]NeedCredentials,
		[EnumMember]Polling,
		[EnumMember]Disabled,
		[EnumMember]BadCredentials
	}

	[DataContract(Name = "CPUPollerType", Namespace = "http://schemas.valtemex.com/2008/Core")]
	public enum CPUPollerType : byte
	{
		[EnumMember]Unknown = 0,
		[EnumMember]Host,
		[EnumMember]Cisco,
		[EnumMember]VMWareESX,
		[EnumMember]Huawei
	}
	
	[DataContract(Name="SNMPVersion", Namespace="http://schemas.valtemex.com/2008/Core")]
	public enum SNMPVersion
	{
		[EnumMember]None,
		[EnumMember]SNMP1,
		[EnumMember]SNMP2c,
		[EnumMember]SNMP3
	}

	[DataContract(Name = "NodeSubType", Namespace = "http://schemas.valtemex.com/2008/Core")]
	public enum NodeSubType
	{
		[EnumMember]None,
		[EnumMember]SNMP,
		[EnumMember]ICMP,
		[EnumMember]WMI,
		[EnumMember]Agent
	}

   /// <summary>
   /// Physical is the only named value, so any other number has no name.
   /// </summary>
   [DataContract(Name = "NodeHardwareType", Namespace = "http://schemas.valtemex.com/2008/Core")]
   public enum NodeHardwareType
   {
      [EnumMember]Physical = 0,
   }

   /// <summary>
   /// String forms matching the NodeSubType member names; a rename on either side breaks the match.
   /// </summary>
   public static class NodeSubTypeString
   {
       public const string None = "None";
       public const string SNMP = "SNMP";
       public const string WMI = "WMI";
       public const string ICMP = "ICMP";
       public const string Agent = "Agent";
   }

	[DataContract(Name="SNMPv3AuthType", Namespace="http://schemas.valtemex.com/2008/Core")]
	public enum SNMPv3AuthType
	{
		[EnumMember]None,
		[EnumMember]MD5,
		[EnumMember]SHA1,
		[EnumMember]SHA256,
		[EnumMember]SHA512,
	}

	[DataContract(Name="SNMPv3PrivacyType", Namespace="http://schemas.valtemex.com/2008/Core")]
	public enum SNMPv3PrivacyType
	{
		[EnumMember]None,
		[EnumMember]DES56,
		[EnumMember]AES128,
		[EnumMember]AES192,
		[EnumMember]AES256
	}

	#endregion
	#region DiscoverySettings -related enums
    /// <summary>
    /// Obsolete with error set to true, so any use of this type fails compilation.
    /// </summary>
    [Obsolete("Use definition from ValteMex.Orion.Core.Models.Enums.DiscoveryStatus", true)]
    public enum DiscoveryStatus
	{
		Unknown,
		InProgress,
		Finished,
		Error,
		NotScheduled,
		Scheduled,
		NotCompleted
	}

	public enum ScheduleMethod
	{
		NotScheduled,
		Frequency,
		RunAtTime,
		CronExpression
	}

	public enum DiscoverySelectionMethod
	{
		IPRanges,
		Subnets,
		SpecificNodes,
		ActiveDirectory
	}

	public enum CreateDiscoveryJobResult
	{
		Unknown,
		JobCreated,
		UnableToChangeRunningJob
	}

	public enum DatabaseAccessCredentialType
	{
		WindowsAccount,
		SqlServerAccount,
        AzureActiveDirectoryAccount
    }
	#endregion
	public enum TopologyConnectionType
	{
		Unknown,
		Direct,
		Indirect,
		Vlan,
		Cdp,
        Lldp
    }

    [DataContract(Name = "ResourceType", Namespace = "http://schemas.valtemex.com/2008/Core")]
    public enum ResourceType
    {
        [EnumMember]CpuAndMemoryUtilization,
        [EnumMember]Volume,
        [EnumMember]Wireless,
        [EnumMember]Interface,
        [EnumMember]InterfacePoller,
        [EnumMember]NodeInfo
    }

	/// <summary>
	/// Starts at 1, so default(CustomPropertyStorageMethod) is 0 and names no method.
	/// </summary>
	public enum CustomPropertyStorageMethod
	{
		Inline = 1,
		IpamStyle = 2
	}

	public enum CustomPropertyValidationStatus
	{
		Valid = 0,
		IsSystem,
		IsReserved,
		Exists,
		Error
	}

    public interface IGetIdentifier<K>
    {
        K ID { get; }
    } 

	/// <summary>
	/// Sunday is 1 through Saturday 7, one above System.DayOfWeek, so casting between them needs an
	/// offset of one: DayOfWeek.Monday is 1 but DayNames.Monday is 2.
	/// </summary>
	[LocalizedByResource(typeof(Strings.Resources), "DayNames")]
	public enum DayNames
	{
		Sunday = 1,
		Monday = 2,
		Tuesday = 3,
		Wednesday = 4,
		Thursday = 5,
		Friday = 6,
		Saturday = 7
    }

    /// <summary>
    /// Member order differs from SNMPv3AuthType: MD5 is 0 here but 1 there, so convert between them
    /// by name, not by cast.
    /// </summary>
    public enum SnmpAuthMethod
    {
        MD5,
        SHA,
        None,
        SHA256,
        SHA512
    }

    /// <summary>
    /// None is last here, value 4, while SNMPv3PrivacyType.None is 0; a direct cast would map this
    /// None to AES256.
    /// </summary>
    public enum SnmpPrivMethod
    {
        DES,
        AES,
        AES192,
        AES256,
        None
    }

    /// <summary>
    /// Obsolete with error false, so uses compile with a warning only.
    /// </summary>
    [Obsolete("Use ValteMex.Orion.Core.Models.Enums.SnmpAuthenticationLevel", false)]
    public enum SnmpAuthenticationLevel
    {
        NoAuthNoPriv,
        AuthNoPriv,
        AuthPriv,
    }
}
