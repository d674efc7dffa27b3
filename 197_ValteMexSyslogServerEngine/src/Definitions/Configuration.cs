/*
 * Plain data classes and enums that hold the server setup. Configuration carries global options
 * such as queue size, IPv6 support and allowed addresses, plus one settings object per listener.
 * Every listener type derives from ConfigBase for its enable flag, port, bind address and encoding
 * name. The SNMP settings add SNMPv3 credentials, a field order built from SNMPFields, and a
 * SyslogPriority that pairs facility and level with a tagging style.
 */
namespace ValteMex.SyslogServer.Engine.Definitions
{
    public class Configuration
    {
        public int maxQueueSize;
        public bool BeepOnEveryMessage = false;
        public bool IPv6Support = false;
        public string[] AllowedIPAddresses;

        /// <summary>
        /// Typed as ConfigBase, so this member exposes only the shared settings; a Config_UDP fits
        /// here because that class adds nothing.
        /// </summary>
        public ConfigBase UDP;
        public Config_TCP TCP;
        public Config_SecureTCP STCP;
        public Config_SNMP SNMP;
    }
    public class ConfigBase
    {
        public bool Enabled = false;
        public int Port = 0;
        public string BindIPAddress;
        public string DataEncodingName;
    }
    public class Config_UDP : ConfigBase
    {
    }
    public class Config_TCP : ConfigBase
    {
        public string[] MessageDelimiters;
    }
    public class Config_SecureTCP: ConfigBase
    {
        public string sertificate;
        public string[] MessageDelimiters;
    }
    public class Config_SNMP : ConfigBase
    {
        public SNMPv3Credentials[] SNMPv3Credentials;
        public SNMPFields[] SNMPFieldsOrder;
        public SyslogPriority Priority;
        public bool UseLinkSysDisplayFilter = false;
        public bool ShowRawOIDandValue = false;
        /// <summary>
        /// Unlike its neighbours it has no initializer, but a bool field still starts as false.
        /// </summary>
        public bool PerformMIBLookups;
        public bool LogFailedMIBLookups = false;
        public bool ShowAdditionalOIDinfo = false;
    }
    public class Config_KeepAlive
    {
        public bool Enabled = false;
        public int Interval;
        public SyslogFacility Facility;
        public SyslogLevel Level;
        public string FromIpAddress;
        public string MessageText;
    }

    public class SyslogPriority
    {
        public SyslogFacility Facility;
        public SyslogLevel Level;
        public SNMPFieldTagging Tagging;
    }

    public class SNMPv3Credentials
    {
        public string UserName;
        public string AuthenticationPassword;
        public string PrivatePassword;
        public ChecksumAlgo checksum;
        public EncryptionAlgo encryption;
    }

    public enum ChecksumAlgo
    {
        /// <summary>
        /// NotSet is the zero value, so a new SNMPv3Credentials reports no checksum and no
        /// encryption until they are assigned.
        /// </summary>
        NotSet,
        MD5,
        SHA
    }

    public enum EncryptionAlgo
    {
        NotSet,
        DES,
        AES,
        _3DES
    }

    public enum SNMPFields
    {
        Community,
        Enterprise,
        Uptime,
        AgentAddress,
        TrapType,
        Version,
        Message
    }

    public enum SNMPFieldTagging
    {
        value,
        fieldnameValue,
        XML,
        quotedValue,
        noTagging,
        OIDvalue
    }

}
