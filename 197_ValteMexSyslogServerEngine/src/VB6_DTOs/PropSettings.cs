/*
 * Holds a large set of configuration values as one COM-visible record with no methods, so all
 * behaviour lives in the code that fills and reads it. Fields are grouped by area under short
 * headings. Their declared order and widths (short, Int32, double, DateTime, bool) fix the
 * marshaled layout. Inserting, removing, reordering or retyping a field shifts every later offset
 * for COM clients built against the earlier layout. Text crosses as BSTRs, and the SNMPv3
 * credentials cross as a SAFEARRAY of SNMPv3Credentials records.
 */
using System;
using System.Runtime.InteropServices;

namespace ValteMex.SyslogServer.Engine.VB6_DTOs
{
    /// <summary>
    /// The Guid fixes this record's identity in the exported type library, and COM clients and
    /// record-typed SAFEARRAYs bind to it, so it must stay unchanged while the layout stays
    /// compatible.
    /// </summary>
    [ComVisible(true)]
    [Guid("AAD88716-0453-44E9-A21C-32868123100E")]
    public struct PropSettings
    {
        // Message
        public int MsgBufferSize;
        // Rules
        public int MaxRuleCount;
        // Lookup
        public short DNSResolveFromIP;
        /// <summary>
        /// These 2-byte short fields hold at most 32767. Widening one to Int32 moves every field
        /// after it, so the width must match what COM clients expect.
        /// </summary>
        public short DNSStripDomainName;
        public short DNSMessageResolveCheck;
        public short DNSMessageOption;
        public short DNSQueryTimeout;
        public short DNSResolveMsgStripDomTxtChk;
        public short DNSResolveMsgStripDomTxtMatchChk;
        /// <summary>
        /// BStr makes each string cross as a COM BSTR. A null C# string marshals as a null BSTR
        /// rather than an allocated empty one, so consumers must handle both.
        /// </summary>
        [MarshalAs(UnmanagedType.BStr)]
        public string DNSResolveMsgStripDomTxtMatchTxt;
        [MarshalAs(UnmanagedType.BStr)]
        public string DNSHostTagPrefix;
        [MarshalAs(UnmanagedType.BStr)]
        public string DNSHostTagSuffix;
        /// <summary>
        /// From here the DNS fields switch between Int32 and short. Each width is part of the
        /// layout, so copy the existing type when adding a neighbouring field.
        /// </summary>
        public Int32 DNSThreadCount;
        public Int32 DNSDisableWaitWhenBusy;
        public Int32 DNSCacheExpireTime;
        public Int32 DNSCacheMaxSize;
        public short DNSCachePreLookup;
        public short DNSCacheLoadHosts;
        [MarshalAs(UnmanagedType.BStr)]
        public string DNSCacheHostsFile;
        public short DNSCacheFailedLookups;
        public short DNSSetupUseInternalNetBIOS;
        public short DNSSetupUseInternalDNS;
        [MarshalAs(UnmanagedType.BStr)]
        public string DNSSetupPriInternalDNS;
        [MarshalAs(UnmanagedType.BStr)]
        public string DNSSetupAltInternalDNS;
        public short DNSSetupUseExternalNetBIOS;
        public short DNSSetupUseExternalDNS;
        [MarshalAs(UnmanagedType.BStr)]
        public string DNSSetupPriExternalDNS;
        [MarshalAs(UnmanagedType.BStr)]
        public string DNSSetupAltExternalDNS;
        [MarshalAs(UnmanagedType.BStr)]
        public string DNSSetupInternalIPAddrRange;
        public short DNSSetupQueueBufferClearRate;
        public short DNSSetupQueueLimit;
        public short DNSSetupQueueBufferBurstCoefficient;
        public short DNSSetupDebugModeOn;
        //Mail
        public short MailAlarmsEnabled;
        [MarshalAs(UnmanagedType.BStr)]
        public string MailAlarmsTo;
        public short MailShortAlarms;
        public short MailStatsEnabled;
        [MarshalAs(UnmanagedType.BStr)]
        public string MailStatsTo;
        public short MailStatsInterval;
        [MarshalAs(UnmanagedType.BStr)]
        public string MailStatsBaseTime;
        /// <summary>
        /// DateTime fields in a COM record marshal as the OLE Automation DATE type, a double. Only
        /// what that type can hold survives the trip to and from a client.
        /// </summary>
        public DateTime MailStatsNextMailTime;
        public short MailStatsMonthDefault;
        public short MailStatsWeekDefault;
        public Int32 MailStatsIntervalType;
        [MarshalAs(UnmanagedType.BStr)]
        public string MailSMTPHostAddress;
        public Int32 MailSMTPPort;
        public Int32 MailSMTPTimeout;
        [MarshalAs(UnmanagedType.BStr)]
        public string MailFromAddress;
        [MarshalAs(UnmanagedType.BStr)]
        public string MailStatsDeliveryTime;
        public short MailRequreSMTPLogin;
        [MarshalAs(UnmanagedType.BStr)]
        public string MailSMTPAuthUsername;
        [MarshalAs(UnmanagedType.BStr)]
        public string MailSMTPAuthPassword;
        public short MailSMTPImportance;
        public short MailSMTPPriority;
        public short MailSMTPSensitivity;
        public Int32 MailMaxMessageSend;
        [MarshalAs(UnmanagedType.BStr)]
        public string MailAdditionalBodyText;
        [MarshalAs(UnmanagedType.BStr)]
        public string MailAdditionalSubjectText;
        /// <summary>
        /// An enum field marshals as its underlying integer. The COM client sees that numeric
        /// value, so renumbering EMailType members changes what stored values mean.
        /// </summary>
        public EMailType EMailFormat;
        public short MailSecurity;
        public short MailLogEnabled;
        public short MailLogVerbose;
        [MarshalAs(UnmanagedType.BStr)]
        public string MailLogFolder;

        // Alarm
        public Int32 AlarmMinMessageCount;
        public short AlarmMinAudibleAlarmEnabled;
        public short AlarmMinAudibleOption;
        [MarshalAs(UnmanagedType.BStr)]
        public string AlarmMinSoundFilename;
        public short AlarmMinProgramEnabled;
        [MarshalAs(UnmanagedType.BStr)]
        public string AlarmMinProgramFilename;
        public short AlarmMinEmailEnabled;

        public Int32 AlarmMaxMessageCount;
        public short AlarmMaxAudibleAlarmEnabled;
        public short AlarmMaxAudibleOption;
        [MarshalAs(UnmanagedType.BStr)]
        public string AlarmMaxSoundFilename;
        public short AlarmMaxProgramEnabled;
        [MarshalAs(UnmanagedType.BStr)]
        public string AlarmMaxProgramFilename;
        public short AlarmMaxEmailEnabled;

        public Int32 AlarmOverflowMessageCount;
        public short AlarmOverflowAudibleAlarmEnabled;
        public short AlarmOverflowAudibleOption;
        [MarshalAs(UnmanagedType.BStr)]
        public string AlarmOverflowSoundFilename;
        public short AlarmOverflowProgramEnabled;
        [MarshalAs(UnmanagedType.BStr)]
        public string AlarmOverflowProgramFilename;

        public short AlarmOverflowEmailEnabled;
        /// <summary>
        /// Unlike the Min, Max, Overflow and Disk alarm groups, this queue group has no
        /// program-enabled or program-filename pair. Code that walks the alarm groups cannot assume
        /// they share one shape.
        /// </summary>
        public Int32 AlarmQueMaxMessageCount;
        public short AlarmQueMaxAudibleAlarmEnabled;
        public short AlarmQueMaxAudibleOption;
        [MarshalAs(UnmanagedType.BStr)]
        public string AlarmQueMaxSoundFilename;
        public short AlarmQueMaxEmailEnabled;

        public short AlarmDiskSpaceCheckEnabled;
        [MarshalAs(UnmanagedType.BStr)]
        public string AlarmDiskDrive;
        public Int32 AlarmDiskSpaceMin;
        public short AlarmDiskAudibleAlarmEnabled;
        public short AlarmDiskAudibleOption;
        [MarshalAs(UnmanagedType.BStr)]
        public string AlarmDiskSoundFilename;
        public short AlarmDiskProgramEnabled;
        [MarshalAs(UnmanagedType.BStr)]
        public string AlarmDiskProgramFilename;
        public short AlarmDiskEmailEnabled;

        public short AlarmDiskCloseTCP;
        public short AlarmDiskStopLogging;
        public Int32 AlarmDiskCloseTCPNumber;
        public Int32 AlarmDiskStopLoggingNumber;

        //Input Tab
        //Options
        public short InputBeepOnEveryMessage;
        [MarshalAs(UnmanagedType.BStr)]
        public string InputFreewareIPAddrs;
        //SNMP
        public short InputSNMPListenEnable;
        public Int32 InputSNMPTrapPort;
        public Int32 InputSNMPIPv6TrapPort;
        [MarshalAs(UnmanagedType.BStr)]
        public string InputSNMPTrapAddress;
        [MarshalAs(UnmanagedType.BStr)]
        public string InputSNMPDisplayOrder;
        [MarshalAs(UnmanagedType.BStr)]
        public string InputSNMPDisplayOptions;
        public short InputSNMPFacility;
        public short InputSNMPLevel;
        public short InputSNMPLinkSysFilter;
        public short InputSNMPTagDisplay;
        public short InputSNMPLookupMIB;
        public short InputSNMPOneMsgPerVar;
        public short InputSNMPLogFailedOIDs;
        public short InputSNMPShowVarOIDs;
        public short InputSNMPShowOIDSuffix;
        /// <summary>
        /// This crosses as a SAFEARRAY of SNMPv3Credentials records, which needs that struct to be
        /// COM-visible with its own Guid. A null array arrives as a null SAFEARRAY, and an empty
        /// one as a zero-length array.
        /// </summary>
        [MarshalAs(UnmanagedType.SafeArray)]
        public SNMPv3Credentials[] InputSNMPv3Credentials;
        //TCP
        public short InputTCPListenEnable;
        public Int32 InputTCPPort;
        [MarshalAs(UnmanagedType.BStr)]
        public string InputTCPAddress;
        public Int32 InputTCPEncoding;
        public Int32 InputTCPCodePage;
        public short InputTCPDelimiterCRLF;
        public short InputTCPDelimiterCR;
        public short InputTCPDelimiterLF;
        public short InputTCPDelimiterNull;
        public Int32 InputTCPMaxConnections;
        //TLS
        public short InputTLSListenEnable;
        public Int32 InputTLSPort;
        [MarshalAs(UnmanagedType.BStr)]
        public string InputTLSAddress;
        public Int32 InputTLSEncoding;
        public Int32 InputTLSCodePage;
        public short InputTLSDelimiterCRLF;
        public short InputTLSDelimiterCR;
        public short InputTLSDelimiterLF;
        public short InputTLSDelimiterNull;
        /// <summary>
        /// The TLS group has one more delimiter flag than the TCP group above, so the two groups
        /// are not interchangeable field for field.
        /// </summary>
        public short InputTLSDelimiterRFC;
        public Int32 InputTLSMaxConnections;
        [MarshalAs(UnmanagedType.BStr)]
        public string InputTLSCertStore;
        [MarshalAs(UnmanagedType.BStr)]
        public string InputTLSCertSubject;
        /// <summary>
        /// Each protocol version has its own short field, so any combination of versions can be set
        /// at once.
        /// </summary>
        public short InputTLS12;
        public short InputTLS11;
        public short InputTLS10;
        public short InputTLSSSL30;
        public short InputTLSSSL20;
        //UDP
        public short InputUDPListenEnable;
        public Int32 InputUDPPort;
        [MarshalAs(UnmanagedType.BStr)]
        public string InputUDPAddress;
        public Int32 InputUDPEncoding;
        public Int32 InputUDPCodePage;
        //KeepAlive
        public short InputKeepAliveEnable;
        public Int32 InputKeepAliveTime;
        public short InputKeepAliveFacility;
        public short InputKeepAliveLevel;
        [MarshalAs(UnmanagedType.BStr)]
        public string InputKeepAliveIPAddress;
        [MarshalAs(UnmanagedType.BStr)]
        public string InputKeepAliveMessage;

        //Modify
        public short ModifyASCIIReplace;
        public short ModifyRemoveCRLF;
        public short ModifyRemoveCiscoTimestamp;
        public short ModifyAllowPriorityGt191;
        public short ModifyAllowNoPriority;
        public Int32 ModifyMaxMessageLength;
        public Int32 ModifyMaxTCPMessageLength;
        public short ModifyNewFacility;
        public short ModifyNewLevel;
        public short ModifyUseRFCDateAndTime;
        public short ModifyIgnoreUDPProbe;//External only

        //Display Tab
        //Skin Settings
        [MarshalAs(UnmanagedType.BStr)]
        public string SkinFilename;
        public short SkinHue;
        //Wallpaper
        [MarshalAs(UnmanagedType.BStr)]
        public string WallpaperFilename;
        /// <summary>
        /// WallpaperAlignment is Int32, while the related wallpaper and display placement fields
        /// are short. The widths differ even where the meaning looks parallel.
        /// </summary>
        public Int32 WallpaperAlignment;
        public short WallpaperUseForSetupWindow;
        //ToolbarTexture
        [MarshalAs(UnmanagedType.BStr)]
        public string ToolBarTextureFilename;
        public short DisplayBlinkSysTrayIcon;
        public short DisplayAdjustColumnWidths;
        public short DisplayMinimizeOnStartup;
        public short DisplayMinimizeOnXButton;
        public Int32 DisplayPromptToClose;
        public short DisplayRetainLastMessages;
        public short DisplayScrollDirection;
        public short DisplayWordWrap;
        public short DisplayAlwaysOnTop;
        //Display Settings
        public short Display3DTitles;
        public short DisplayGridlines;
        public short DisplayUSDateFormat;
        public int DisplayNumberOfRows;
        public int DisplayUpdateTime;
        public short DisplayWallpaperEnabled;
        [MarshalAs(UnmanagedType.BStr)]
        public string DisplayWallpaper;
        public short DisplayWallpaperPlacement;
        // Used inside SyslogMonitor object only
        public string[] DisplayNames;
        /// <summary>
        /// Nothing in the struct ties DisplayNamesCount to the length of DisplayNames. Code that
        /// reads one cannot assume it matches the other.
        /// </summary>
        public short DisplayNamesCount;
        public short DisplayActive;
        public int DisplayColumnsEnabled;
        [MarshalAs(UnmanagedType.BStr)]
        public string DisplayColumnsOrder;
        public int DisplayRowHeight;
        //Test Tab
        [MarshalAs(UnmanagedType.BStr)]
        public string TestSourceIPAddress;
        [MarshalAs(UnmanagedType.BStr)]
        public string TestSourceHostname;
        public short TestSourceFacility;
        public short TestSourceLevel;
        public short TestInputSource;
        [MarshalAs(UnmanagedType.BStr)]
        public string TestMessageText;
        /// <summary>
        /// Even unused, this field must stay in place, because removing it would shift the offsets
        /// of every field declared after it.
        /// </summary>
        public Int32 NTServiceSocket; // This is no longer used anywhere, as the name of the NT Service cannot be changed

        // Do not save to .CFG
        public Int32 NTServiceUDTimeout;
        /// <summary>
        /// As a short, this timeout tops out at 32767, while the neighbouring Int32 timeouts reach
        /// 2147483647.
        /// </summary>
        public short NTServiceStartTimeout;
        public Int32 NTServiceSocketMaxConnections;

        /// <summary>
        /// Both TCP fields here are short, so their values must fit in the range -32768 to 32767.
        /// </summary>
        public short TCPConnectTimeout;
        public short TCPPersistence;
        public short FileWriteCacheEnabled;
        public Int32 FileWriteCacheTimeout;
        public Int32 FileWriteCacheEntries;
        public Int32 FileWriteCacheMaxSizeKB;
        public Int32 FileWriteCacheCleanup;
        public short FileWriteCacheFileLock;
        public Int32 FileWriteCacheOpenFiles;
        [MarshalAs(UnmanagedType.BStr)]
        public string ArchiveFileReplacementChr;
        [MarshalAs(UnmanagedType.BStr)]
        public string ArchiveFileSeparator;
        [MarshalAs(UnmanagedType.BStr)]
        public string LogFileDateSeparator;
        [MarshalAs(UnmanagedType.BStr)]
        public string LogFileTimeSeparator;
        public Int32 LogFileEncodingFormat;
        public Int32 KRDPACKTimer;
        public Int32 KRDPKeepAliveTimer;
        [MarshalAs(UnmanagedType.BStr)]
        public string KRDPCacheFolder;
        public Int32 KRDPRxDebug;
        public Int32 KRDPTxDebug;
        public Int32 KRDPQueueSize;
        public Int32 KRDPQueueMaxMBSize;
        public Int32 KRDPAddSeqToMsgText;
        public Int32 KRDPSendSpeed;
        public Int32 KRDPIdleTimeout;
        public int KRDPConnectTime;
        public int KRDPAutoConnect;
        public Int32 InterfaceSetupDisable;
        [MarshalAs(UnmanagedType.BStr)]
        public string ErrorLogFolder;
        public Int32 ScriptTimeout;
        [MarshalAs(UnmanagedType.BStr)]
        public string ScriptEditor;
        public Int32 DBCommandTimeout;
        public Int32 DebugMaxLogEntry;
        public Int32 ProcessPriority;
        [MarshalAs(UnmanagedType.BStr)]
        public string OriginalAddressStartTag;
        [MarshalAs(UnmanagedType.BStr)]
        public string OriginalAddressEndTag;
        public Int32 DBLoggerCacheClearRate;
        /// <summary>
        /// This is the only double field, an 8-byte floating value, so whole-number assumptions
        /// made for the integer timeouts around it do not apply.
        /// </summary>
        public double DBLoggerCacheTimeout;

        public Int32 DBLoggerDisable;
        public short TaskEngineDebugModeOn;
        public Int32 UseOldArchiveNaming;
        [MarshalAs(UnmanagedType.BStr)]
        public string ArchiveTempPath;
        public Int32 EnableArchiveTempFile;
        //Product Update
        public bool ProductUpdateSuppress;
        public bool ProductUpdateCheckEnabled;
        //ProxySettings
        public bool ProductUpdateProxyEnabled;
        [MarshalAs(UnmanagedType.BStr)]
        public string ProductUpdateProxyServer;
        /// <summary>
        /// Unlike the Int32 port fields elsewhere, this port is held as text, so any numeric check
        /// must be done by the code that reads it.
        /// </summary>
        [MarshalAs(UnmanagedType.BStr)]
        public string ProductUpdateProxyPort;
        [MarshalAs(UnmanagedType.BStr)]
        public string ProductUpdateProxyUser;
        [MarshalAs(UnmanagedType.BStr)]
        public string ProductUpdateProxyPassword;
        [MarshalAs(UnmanagedType.BStr)]
        public string MaintRenlNotif;
        /// <summary>
        /// From here the fields return to short and BStr pairs. As with everything above, new
        /// fields belong after the last one so that existing offsets stay put.
        /// </summary>
        public short InputIPv6;
        public short ForwardTraps;
        [MarshalAs(UnmanagedType.BStr)]
        public string Trap_UserName;
        [MarshalAs(UnmanagedType.BStr)]
        public string Trap_Auth_Password;
        /// <summary>
        /// Trap_Auth_Protocol and Trap_Encry_Algorithm are shorts whose meaning is decided entirely
        /// by the code that reads them.
        /// </summary>
        public short Trap_Auth_Protocol;
        [MarshalAs(UnmanagedType.BStr)]
        public string Trap_Encry_Password;
        public short Trap_Encry_Algorithm;
    }
}
