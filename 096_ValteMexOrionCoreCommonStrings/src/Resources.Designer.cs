namespace ValteMex.Orion.Core.Common.Strings;

[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
internal class Resources {

    private static global::System.Resources.ResourceManager resourceMan;

    private static global::System.Globalization.CultureInfo resourceCulture;

    internal Resources() {
    }

    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static global::System.Resources.ResourceManager ResourceManager {
        get {
            if ((resourceMan == null)) {
                global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ValteMex.Orion.Core.Common.Strings.Resources", typeof(Resources).Assembly);
                resourceMan = temp;
            }
            return resourceMan;
        }
    }

    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static global::System.Globalization.CultureInfo Culture {
        get {
            return resourceCulture;
        }
        set {
            resourceCulture = value;
        }
    }

    internal static string ActiveAlertSeverity_Critical {
        get {
            return ResourceManager.GetString("ActiveAlertSeverity_Critical", resourceCulture);
        }
    }

    internal static string ActiveAlertSeverity_Information {
        get {
            return ResourceManager.GetString("ActiveAlertSeverity_Information", resourceCulture);
        }
    }

    internal static string ActiveAlertSeverity_Notice {
        get {
            return ResourceManager.GetString("ActiveAlertSeverity_Notice", resourceCulture);
        }
    }

    internal static string ActiveAlertSeverity_Serious {
        get {
            return ResourceManager.GetString("ActiveAlertSeverity_Serious", resourceCulture);
        }
    }

    internal static string ActiveAlertSeverity_Warning {
        get {
            return ResourceManager.GetString("ActiveAlertSeverity_Warning", resourceCulture);
        }
    }

    internal static string AgentDeployment_Progress_InstallingAgent {
        get {
            return ResourceManager.GetString("AgentDeployment_Progress_InstallingAgent", resourceCulture);
        }
    }

    internal static string AgentDeployment_Progress_Rebooting {
        get {
            return ResourceManager.GetString("AgentDeployment_Progress_Rebooting", resourceCulture);
        }
    }

    internal static string AgentDeployment_UnknownError {
        get {
            return ResourceManager.GetString("AgentDeployment_UnknownError", resourceCulture);
        }
    }

    internal static string AlertingPlugin_Acknowledged {
        get {
            return ResourceManager.GetString("AlertingPlugin_Acknowledged", resourceCulture);
        }
    }

    internal static string AlertingPlugin_AcknowledgedBy {
        get {
            return ResourceManager.GetString("AlertingPlugin_AcknowledgedBy", resourceCulture);
        }
    }

    internal static string AlertingPlugin_AcknowledgedTime {
        get {
            return ResourceManager.GetString("AlertingPlugin_AcknowledgedTime", resourceCulture);
        }
    }

    internal static string AlertingPlugin_AcknowledgeLink {
        get {
            return ResourceManager.GetString("AlertingPlugin_AcknowledgeLink", resourceCulture);
        }
    }

    internal static string AlertingPlugin_AcknowledgeUrl {
        get {
            return ResourceManager.GetString("AlertingPlugin_AcknowledgeUrl", resourceCulture);
        }
    }

    internal static string AlertingPlugin_AlertActiveID {
        get {
            return ResourceManager.GetString("AlertingPlugin_AlertActiveID", resourceCulture);
        }
    }

    internal static string AlertingPlugin_AlertDefId {
        get {
            return ResourceManager.GetString("AlertingPlugin_AlertDefId", resourceCulture);
        }
    }

    internal static string AlertingPlugin_AlertDescription {
        get {
            return ResourceManager.GetString("AlertingPlugin_AlertDescription", resourceCulture);
        }
    }

    internal static string AlertingPlugin_AlertDetailsUrl {
        get {
            return ResourceManager.GetString("AlertingPlugin_AlertDetailsUrl", resourceCulture);
        }
    }

    internal static string AlertingPlugin_AlertId {
        get {
            return ResourceManager.GetString("AlertingPlugin_AlertId", resourceCulture);
        }
    }

    internal static string AlertingPlugin_AlertMessage {
        get {
            return ResourceManager.GetString("AlertingPlugin_AlertMessage", resourceCulture);
        }
    }

    internal static string AlertingPlugin_AlertName {
        get {
            return ResourceManager.GetString("AlertingPlugin_AlertName", resourceCulture);
        }
    }

    internal static string AlertingPlugin_AlertObjectID {
        get {
            return ResourceManager.GetString("AlertingPlugin_AlertObjectID", resourceCulture);
        }
    }

    internal static string AlertingPlugin_AlertTriggerCount {
        get {
            return ResourceManager.GetString("AlertingPlugin_AlertTriggerCount", resourceCulture);
        }
    }

    internal static string AlertingPlugin_AlertTriggerTime {
        get {
            return ResourceManager.GetString("AlertingPlugin_AlertTriggerTime", resourceCulture);
        }
    }

    internal static string AlertingPlugin_DownTime {
        get {
            return ResourceManager.GetString("AlertingPlugin_DownTime", resourceCulture);
        }
    }

    internal static string AlertingPlugin_LastEdit {
        get {
            return ResourceManager.GetString("AlertingPlugin_LastEdit", resourceCulture);
        }
    }

    internal static string AlertingPlugin_LongAlertTriggerTime {
        get {
            return ResourceManager.GetString("AlertingPlugin_LongAlertTriggerTime", resourceCulture);
        }
    }

    internal static string AlertingPlugin_Notes {
        get {
            return ResourceManager.GetString("AlertingPlugin_Notes", resourceCulture);
        }
    }

    internal static string AlertingPlugin_ObjectType {
        get {
            return ResourceManager.GetString("AlertingPlugin_ObjectType", resourceCulture);
        }
    }

    internal static string AlertingPlugin_Severity {
        get {
            return ResourceManager.GetString("AlertingPlugin_Severity", resourceCulture);
        }
    }

    internal static string AlertingPlugin_TimeOfDay {
        get {
            return ResourceManager.GetString("AlertingPlugin_TimeOfDay", resourceCulture);
        }
    }

    internal static string ALERTNOTIFICATIONS_SEVERITY_WARNING {
        get {
            return ResourceManager.GetString("ALERTNOTIFICATIONS_SEVERITY_WARNING", resourceCulture);
        }
    }

    internal static string AvailabilityService_Member_names_delimiter {
        get {
            return ResourceManager.GetString("AvailabilityService_Member_names_delimiter", resourceCulture);
        }
    }

    internal static string Boolean_false {
        get {
            return ResourceManager.GetString("Boolean_false", resourceCulture);
        }
    }

    internal static string Boolean_true {
        get {
            return ResourceManager.GetString("Boolean_true", resourceCulture);
        }
    }

    internal static string COMMONLIBCODE_IB0_1 {
        get {
            return ResourceManager.GetString("COMMONLIBCODE_IB0_1", resourceCulture);
        }
    }

    internal static string COMMONLIBCODE_IB0_2 {
        get {
            return ResourceManager.GetString("COMMONLIBCODE_IB0_2", resourceCulture);
        }
    }

    internal static string COMMONLIBCODE_IB0_3 {
        get {
            return ResourceManager.GetString("COMMONLIBCODE_IB0_3", resourceCulture);
        }
    }

    internal static string COMMONLIBCODE_IB0_4 {
        get {
            return ResourceManager.GetString("COMMONLIBCODE_IB0_4", resourceCulture);
        }
    }

    internal static string COREBUSINESSLAYERDAL_CODE_YK0_5 {
        get {
            return ResourceManager.GetString("COREBUSINESSLAYERDAL_CODE_YK0_5", resourceCulture);
        }
    }

    internal static string COREBUSINESSLAYERDAL_CODE_YK0_6 {
        get {
            return ResourceManager.GetString("COREBUSINESSLAYERDAL_CODE_YK0_6", resourceCulture);
        }
    }

    internal static string CurrentHelpLanguage {
        get {
            return ResourceManager.GetString("CurrentHelpLanguage", resourceCulture);
        }
    }

    internal static string DataFormatter_AuditActionType {
        get {
            return ResourceManager.GetString("DataFormatter_AuditActionType", resourceCulture);
        }
    }

    internal static string DataFormatter_Bandwidth {
        get {
            return ResourceManager.GetString("DataFormatter_Bandwidth", resourceCulture);
        }
    }

    internal static string DataFormatter_Bytes {
        get {
            return ResourceManager.GetString("DataFormatter_Bytes", resourceCulture);
        }
    }

    internal static string DataFormatter_Date {
        get {
            return ResourceManager.GetString("DataFormatter_Date", resourceCulture);
        }
    }

    internal static string DataFormatter_DateTime {
        get {
            return ResourceManager.GetString("DataFormatter_DateTime", resourceCulture);
        }
    }

    internal static string DataFormatter_Direction {
        get {
            return ResourceManager.GetString("DataFormatter_Direction", resourceCulture);
        }
    }

    internal static string DataFormatter_Dow {
        get {
            return ResourceManager.GetString("DataFormatter_Dow", resourceCulture);
        }
    }

    internal static string DataFormatter_FailoverState {
        get {
            return ResourceManager.GetString("DataFormatter_FailoverState", resourceCulture);
        }
    }

    internal static string DataFormatter_Macaddress {
        get {
            return ResourceManager.GetString("DataFormatter_Macaddress", resourceCulture);
        }
    }

    internal static string DataFormatter_Month {
        get {
            return ResourceManager.GetString("DataFormatter_Month", resourceCulture);
        }
    }

    internal static string DataFormatter_OriginalValue {
        get {
            return ResourceManager.GetString("DataFormatter_OriginalValue", resourceCulture);
        }
    }

    internal static string DataFormatter_Percent {
        get {
            return ResourceManager.GetString("DataFormatter_Percent", resourceCulture);
        }
    }

    internal static string DataFormatter_PercentValuePattern {
        get {
            return ResourceManager.GetString("DataFormatter_PercentValuePattern", resourceCulture);
        }
    }

    internal static string DataFormatter_ResponceTime {
        get {
            return ResourceManager.GetString("DataFormatter_ResponceTime", resourceCulture);
        }
    }

    internal static string DataFormatter_ResponceTimeText {
        get {
            return ResourceManager.GetString("DataFormatter_ResponceTimeText", resourceCulture);
        }
    }

    internal static string DataFormatter_StatsName {
        get {
            return ResourceManager.GetString("DataFormatter_StatsName", resourceCulture);
        }
    }

    internal static string DataFormatter_Status {
        get {
            return ResourceManager.GetString("DataFormatter_Status", resourceCulture);
        }
    }

    internal static string DataFormatter_SyncState {
        get {
            return ResourceManager.GetString("DataFormatter_SyncState", resourceCulture);
        }
    }

    internal static string DataFormatter_Time {
        get {
            return ResourceManager.GetString("DataFormatter_Time", resourceCulture);
        }
    }

    internal static string DataFormatter_Timeticks {
        get {
            return ResourceManager.GetString("DataFormatter_Timeticks", resourceCulture);
        }
    }

    internal static string DataFormatter_TrueFalse {
        get {
            return ResourceManager.GetString("DataFormatter_TrueFalse", resourceCulture);
        }
    }

    internal static string DataFormatter_Vendor {
        get {
            return ResourceManager.GetString("DataFormatter_Vendor", resourceCulture);
        }
    }

    internal static string DataFormatter_Year {
        get {
            return ResourceManager.GetString("DataFormatter_Year", resourceCulture);
        }
    }

    internal static string DataFormatter_YesNo {
        get {
            return ResourceManager.GetString("DataFormatter_YesNo", resourceCulture);
        }
    }

    internal static string DayNames_Friday {
        get {
            return ResourceManager.GetString("DayNames_Friday", resourceCulture);
        }
    }

    internal static string DayNames_Monday {
        get {
            return ResourceManager.GetString("DayNames_Monday", resourceCulture);
        }
    }

    internal static string DayNames_Saturday {
        get {
            return ResourceManager.GetString("DayNames_Saturday", resourceCulture);
        }
    }

    internal static string DayNames_Sunday {
        get {
            return ResourceManager.GetString("DayNames_Sunday", resourceCulture);
        }
    }

    internal static string DayNames_Thursday {
        get {
            return ResourceManager.GetString("DayNames_Thursday", resourceCulture);
        }
    }

    internal static string DayNames_Tuesday {
        get {
            return ResourceManager.GetString("DayNames_Tuesday", resourceCulture);
        }
    }

    internal static string DayNames_Wednesday {
        get {
            return ResourceManager.GetString("DayNames_Wednesday", resourceCulture);
        }
    }

    internal static string DiscoveryLogResult_DiscoveryFailed {
        get {
            return ResourceManager.GetString("DiscoveryLogResult_DiscoveryFailed", resourceCulture);
        }
    }

    internal static string DiscoveryLogResult_DiscoveryFinished {
        get {
            return ResourceManager.GetString("DiscoveryLogResult_DiscoveryFinished", resourceCulture);
        }
    }

    internal static string DiscoveryLogResult_ImportFailed {
        get {
            return ResourceManager.GetString("DiscoveryLogResult_ImportFailed", resourceCulture);
        }
    }

    internal static string DiscoveryLogResult_ImportFailedLicenseExceeded {
        get {
            return ResourceManager.GetString("DiscoveryLogResult_ImportFailedLicenseExceeded", resourceCulture);
        }
    }

    internal static string DiscoveryLogResult_ImportFinished {
        get {
            return ResourceManager.GetString("DiscoveryLogResult_ImportFinished", resourceCulture);
        }
    }

    internal static string DiscoveryMacros_DiscoveredItems {
        get {
            return ResourceManager.GetString("DiscoveryMacros_DiscoveredItems", resourceCulture);
        }
    }

    internal static string DISCOVERYPLUGIN_TMR001_Unknown_Vendor {
        get {
            return ResourceManager.GetString("DISCOVERYPLUGIN_TMR001_Unknown_Vendor", resourceCulture);
        }
    }

    internal static string DISCOVERYPLUGIN_TMR002_Unknown_MachineType {
        get {
            return ResourceManager.GetString("DISCOVERYPLUGIN_TMR002_Unknown_MachineType", resourceCulture);
        }
    }

    internal static string FILEDATA_YK0_12 {
        get {
            return ResourceManager.GetString("FILEDATA_YK0_12", resourceCulture);
        }
    }

    internal static string GenericPlugin_AbbreviatedDayOfWeek {
        get {
            return ResourceManager.GetString("GenericPlugin_AbbreviatedDayOfWeek", resourceCulture);
        }
    }

    internal static string GenericPlugin_AbbreviatedMonth {
        get {
            return ResourceManager.GetString("GenericPlugin_AbbreviatedMonth", resourceCulture);
        }
    }

    internal static string GenericPlugin_AMPM {
        get {
            return ResourceManager.GetString("GenericPlugin_AMPM", resourceCulture);
        }
    }

    internal static string GenericPlugin_Application {
        get {
            return ResourceManager.GetString("GenericPlugin_Application", resourceCulture);
        }
    }

    internal static string GenericPlugin_Copyright {
        get {
            return ResourceManager.GetString("GenericPlugin_Copyright", resourceCulture);
        }
    }

    internal static string GenericPlugin_Date {
        get {
            return ResourceManager.GetString("GenericPlugin_Date", resourceCulture);
        }
    }

    internal static string GenericPlugin_DateTime {
        get {
            return ResourceManager.GetString("GenericPlugin_DateTime", resourceCulture);
        }
    }

    internal static string GenericPlugin_Day {
        get {
            return ResourceManager.GetString("GenericPlugin_Day", resourceCulture);
        }
    }

    internal static string GenericPlugin_DayOfWeek {
        get {
            return ResourceManager.GetString("GenericPlugin_DayOfWeek", resourceCulture);
        }
    }

    internal static string GenericPlugin_DayOfYear {
        get {
            return ResourceManager.GetString("GenericPlugin_DayOfYear", resourceCulture);
        }
    }

    internal static string GenericPlugin_DD {
        get {
            return ResourceManager.GetString("GenericPlugin_DD", resourceCulture);
        }
    }

    internal static string GenericPlugin_DefaultEmaBCC {
        get {
            return ResourceManager.GetString("GenericPlugin_DefaultEmaBCC", resourceCulture);
        }
    }

    internal static string GenericPlugin_DefaultEmailCC {
        get {
            return ResourceManager.GetString("GenericPlugin_DefaultEmailCC", resourceCulture);
        }
    }

    internal static string GenericPlugin_DefaultEmailFrom {
        get {
            return ResourceManager.GetString("GenericPlugin_DefaultEmailFrom", resourceCulture);
        }
    }

    internal static string GenericPlugin_DefaultEmailSupportTLS {
        get {
            return ResourceManager.GetString("GenericPlugin_DefaultEmailSupportTLS", resourceCulture);
        }
    }

    internal static string GenericPlugin_DefaultEmailTo {
        get {
            return ResourceManager.GetString("GenericPlugin_DefaultEmailTo", resourceCulture);
        }
    }

    internal static string GenericPlugin_DefaultEmalSenderName {
        get {
            return ResourceManager.GetString("GenericPlugin_DefaultEmalSenderName", resourceCulture);
        }
    }

    internal static string GenericPlugin_HH {
        get {
            return ResourceManager.GetString("GenericPlugin_HH", resourceCulture);
        }
    }

    internal static string GenericPlugin_Hour {
        get {
            return ResourceManager.GetString("GenericPlugin_Hour", resourceCulture);
        }
    }

    internal static string GenericPlugin_LocalDayOfWeek {
        get {
            return ResourceManager.GetString("GenericPlugin_LocalDayOfWeek", resourceCulture);
        }
    }

    internal static string GenericPlugin_LocalMonthName {
        get {
            return ResourceManager.GetString("GenericPlugin_LocalMonthName", resourceCulture);
        }
    }

    internal static string GenericPlugin_LongDate {
        get {
            return ResourceManager.GetString("GenericPlugin_LongDate", resourceCulture);
        }
    }

    internal static string GenericPlugin_LongTime {
        get {
            return ResourceManager.GetString("GenericPlugin_LongTime", resourceCulture);
        }
    }

    internal static string GenericPlugin_MediumDate {
        get {
            return ResourceManager.GetString("GenericPlugin_MediumDate", resourceCulture);
        }
    }

    internal static string GenericPlugin_MediumTime {
        get {
            return ResourceManager.GetString("GenericPlugin_MediumTime", resourceCulture);
        }
    }

    internal static string GenericPlugin_Minute {
        get {
            return ResourceManager.GetString("GenericPlugin_Minute", resourceCulture);
        }
    }

    internal static string GenericPlugin_MM {
        get {
            return ResourceManager.GetString("GenericPlugin_MM", resourceCulture);
        }
    }

    internal static string GenericPlugin_Month {
        get {
            return ResourceManager.GetString("GenericPlugin_Month", resourceCulture);
        }
    }

    internal static string GenericPlugin_MonthName {
        get {
            return ResourceManager.GetString("GenericPlugin_MonthName", resourceCulture);
        }
    }

    internal static string GenericPlugin_N {
        get {
            return ResourceManager.GetString("GenericPlugin_N", resourceCulture);
        }
    }

    internal static string GenericPlugin_Release {
        get {
            return ResourceManager.GetString("GenericPlugin_Release", resourceCulture);
        }
    }

    internal static string GenericPlugin_S {
        get {
            return ResourceManager.GetString("GenericPlugin_S", resourceCulture);
        }
    }

    internal static string GenericPlugin_Second {
        get {
            return ResourceManager.GetString("GenericPlugin_Second", resourceCulture);
        }
    }

    internal static string GenericPlugin_ShortDate {
        get {
            return ResourceManager.GetString("GenericPlugin_ShortDate", resourceCulture);
        }
    }

    internal static string GenericPlugin_ShortTime {
        get {
            return ResourceManager.GetString("GenericPlugin_ShortTime", resourceCulture);
        }
    }

    internal static string GenericPlugin_SmtpAddress {
        get {
            return ResourceManager.GetString("GenericPlugin_SmtpAddress", resourceCulture);
        }
    }

    internal static string GenericPlugin_SmtpPort {
        get {
            return ResourceManager.GetString("GenericPlugin_SmtpPort", resourceCulture);
        }
    }

    internal static string GenericPlugin_SmtpSSL {
        get {
            return ResourceManager.GetString("GenericPlugin_SmtpSSL", resourceCulture);
        }
    }

    internal static string GenericPlugin_SmtpUserName {
        get {
            return ResourceManager.GetString("GenericPlugin_SmtpUserName", resourceCulture);
        }
    }

    internal static string GenericPlugin_Time {
        get {
            return ResourceManager.GetString("GenericPlugin_Time", resourceCulture);
        }
    }

    internal static string GenericPlugin_Version {
        get {
            return ResourceManager.GetString("GenericPlugin_Version", resourceCulture);
        }
    }

    internal static string GenericPlugin_Year {
        get {
            return ResourceManager.GetString("GenericPlugin_Year", resourceCulture);
        }
    }

    internal static string GenericPlugin_Year2 {
        get {
            return ResourceManager.GetString("GenericPlugin_Year2", resourceCulture);
        }
    }

    internal static string LIBCODE_AB0_12 {
        get {
            return ResourceManager.GetString("LIBCODE_AB0_12", resourceCulture);
        }
    }

    internal static string LIBCODE_AB0_13 {
        get {
            return ResourceManager.GetString("LIBCODE_AB0_13", resourceCulture);
        }
    }

    internal static string LIBCODE_AB0_14 {
        get {
            return ResourceManager.GetString("LIBCODE_AB0_14", resourceCulture);
        }
    }

    internal static string LIBCODE_AB0_15 {
        get {
            return ResourceManager.GetString("LIBCODE_AB0_15", resourceCulture);
        }
    }

    internal static string LIBCODE_AB0_16 {
        get {
            return ResourceManager.GetString("LIBCODE_AB0_16", resourceCulture);
        }
    }

    internal static string LIBCODE_AB0_17 {
        get {
            return ResourceManager.GetString("LIBCODE_AB0_17", resourceCulture);
        }
    }

    internal static string LIBCODE_AB0_3 {
        get {
            return ResourceManager.GetString("LIBCODE_AB0_3", resourceCulture);
        }
    }

    internal static string LIBCODE_AB0_4 {
        get {
            return ResourceManager.GetString("LIBCODE_AB0_4", resourceCulture);
        }
    }

    internal static string LIBCODE_AB0_5 {
        get {
            return ResourceManager.GetString("LIBCODE_AB0_5", resourceCulture);
        }
    }

    internal static string LIBCODE_AB0_6 {
        get {
            return ResourceManager.GetString("LIBCODE_AB0_6", resourceCulture);
        }
    }

    internal static string LIBCODE_AB0_7 {
        get {
            return ResourceManager.GetString("LIBCODE_AB0_7", resourceCulture);
        }
    }

    internal static string LIBCODE_AB0_8 {
        get {
            return ResourceManager.GetString("LIBCODE_AB0_8", resourceCulture);
        }
    }

    internal static string LIBCODE_AB0_9 {
        get {
            return ResourceManager.GetString("LIBCODE_AB0_9", resourceCulture);
        }
    }

    internal static string LIBCODE_IT0_12 {
        get {
            return ResourceManager.GetString("LIBCODE_IT0_12", resourceCulture);
        }
    }

    internal static string LIBCODE_IT0_17 {
        get {
            return ResourceManager.GetString("LIBCODE_IT0_17", resourceCulture);
        }
    }

    internal static string LIBCODE_IT0_19 {
        get {
            return ResourceManager.GetString("LIBCODE_IT0_19", resourceCulture);
        }
    }

    internal static string LIBCODE_IT0_20 {
        get {
            return ResourceManager.GetString("LIBCODE_IT0_20", resourceCulture);
        }
    }

    internal static string LIBCODE_IT0_21 {
        get {
            return ResourceManager.GetString("LIBCODE_IT0_21", resourceCulture);
        }
    }

    internal static string LIBCODE_IT0_5 {
        get {
            return ResourceManager.GetString("LIBCODE_IT0_5", resourceCulture);
        }
    }

    internal static string LIBCODE_IT0_6 {
        get {
            return ResourceManager.GetString("LIBCODE_IT0_6", resourceCulture);
        }
    }

    internal static string LIBCODE_IT0_7 {
        get {
            return ResourceManager.GetString("LIBCODE_IT0_7", resourceCulture);
        }
    }

    internal static string LIBCODE_IT0_8 {
        get {
            return ResourceManager.GetString("LIBCODE_IT0_8", resourceCulture);
        }
    }

    internal static string LIBCODE_JV0_01 {
        get {
            return ResourceManager.GetString("LIBCODE_JV0_01", resourceCulture);
        }
    }

    internal static string LIBCODE_JV0_02 {
        get {
            return ResourceManager.GetString("LIBCODE_JV0_02", resourceCulture);
        }
    }

    internal static string LIBCODE_JV0_03 {
        get {
            return ResourceManager.GetString("LIBCODE_JV0_03", resourceCulture);
        }
    }

    internal static string LIBCODE_JV0_04 {
        get {
            return ResourceManager.GetString("LIBCODE_JV0_04", resourceCulture);
        }
    }

    internal static string LIBCODE_JV0_05 {
        get {
            return ResourceManager.GetString("LIBCODE_JV0_05", resourceCulture);
        }
    }

    internal static string LIBCODE_JV0_06 {
        get {
            return ResourceManager.GetString("LIBCODE_JV0_06", resourceCulture);
        }
    }

    internal static string LIBCODE_LF0_1 {
        get {
            return ResourceManager.GetString("LIBCODE_LF0_1", resourceCulture);
        }
    }

    internal static string LIBCODE_PS0_1 {
        get {
            return ResourceManager.GetString("LIBCODE_PS0_1", resourceCulture);
        }
    }

    internal static string LIBCODE_TM0_29 {
        get {
            return ResourceManager.GetString("LIBCODE_TM0_29", resourceCulture);
        }
    }

    internal static string LIBCODE_TM0_45 {
        get {
            return ResourceManager.GetString("LIBCODE_TM0_45", resourceCulture);
        }
    }

    internal static string LIBCODE_TM0_46 {
        get {
            return ResourceManager.GetString("LIBCODE_TM0_46", resourceCulture);
        }
    }

    internal static string LIBCODE_TM0_47 {
        get {
            return ResourceManager.GetString("LIBCODE_TM0_47", resourceCulture);
        }
    }

    internal static string LIBCODE_TM0_48 {
        get {
            return ResourceManager.GetString("LIBCODE_TM0_48", resourceCulture);
        }
    }

    internal static string LIBCODE_TM0_49 {
        get {
            return ResourceManager.GetString("LIBCODE_TM0_49", resourceCulture);
        }
    }

    internal static string LIBCODE_TM0_50 {
        get {
            return ResourceManager.GetString("LIBCODE_TM0_50", resourceCulture);
        }
    }

    internal static string LIBCODE_TM0_51 {
        get {
            return ResourceManager.GetString("LIBCODE_TM0_51", resourceCulture);
        }
    }

    internal static string LIBCODE_TM0_52 {
        get {
            return ResourceManager.GetString("LIBCODE_TM0_52", resourceCulture);
        }
    }

    internal static string LIBCODE_TM0_9 {
        get {
            return ResourceManager.GetString("LIBCODE_TM0_9", resourceCulture);
        }
    }

    internal static string LIBCODE_VB0_64 {
        get {
            return ResourceManager.GetString("LIBCODE_VB0_64", resourceCulture);
        }
    }

    internal static string LIBCODE_VB0_65 {
        get {
            return ResourceManager.GetString("LIBCODE_VB0_65", resourceCulture);
        }
    }

    internal static string LIBCODE_VB0_66 {
        get {
            return ResourceManager.GetString("LIBCODE_VB0_66", resourceCulture);
        }
    }

    internal static string LIBCODE_VB0_67 {
        get {
            return ResourceManager.GetString("LIBCODE_VB0_67", resourceCulture);
        }
    }

    internal static string LIBCODE_VL0_24 {
        get {
            return ResourceManager.GetString("LIBCODE_VL0_24", resourceCulture);
        }
    }

    internal static string LIBCODE_VS0_1 {
        get {
            return ResourceManager.GetString("LIBCODE_VS0_1", resourceCulture);
        }
    }

    internal static string LIBCODE_ZS0_1 {
        get {
            return ResourceManager.GetString("LIBCODE_ZS0_1", resourceCulture);
        }
    }

    internal static string LIBCODE_ZS0_2 {
        get {
            return ResourceManager.GetString("LIBCODE_ZS0_2", resourceCulture);
        }
    }

    internal static string LIBCODE_ZS0_3 {
        get {
            return ResourceManager.GetString("LIBCODE_ZS0_3", resourceCulture);
        }
    }

    internal static string LIBCODE_ZS0_4 {
        get {
            return ResourceManager.GetString("LIBCODE_ZS0_4", resourceCulture);
        }
    }

    internal static string LIBCODE_ZS0_5 {
        get {
            return ResourceManager.GetString("LIBCODE_ZS0_5", resourceCulture);
        }
    }

    internal static string LIBCODE_ZS0_6 {
        get {
            return ResourceManager.GetString("LIBCODE_ZS0_6", resourceCulture);
        }
    }

    internal static string LIBCODE_ZS0_7 {
        get {
            return ResourceManager.GetString("LIBCODE_ZS0_7", resourceCulture);
        }
    }

    internal static string LIBCODE_ZS0_8 {
        get {
            return ResourceManager.GetString("LIBCODE_ZS0_8", resourceCulture);
        }
    }

    internal static string LIBCODE_ZS0_9 {
        get {
            return ResourceManager.GetString("LIBCODE_ZS0_9", resourceCulture);
        }
    }

    internal static string LIBCODE_ZT0_5 {
        get {
            return ResourceManager.GetString("LIBCODE_ZT0_5", resourceCulture);
        }
    }

    internal static string LIBCODE_ZT0_6 {
        get {
            return ResourceManager.GetString("LIBCODE_ZT0_6", resourceCulture);
        }
    }

    internal static string LIBCODE_ZT0_7 {
        get {
            return ResourceManager.GetString("LIBCODE_ZT0_7", resourceCulture);
        }
    }

    internal static string LIBCODE_ZT0_8 {
        get {
            return ResourceManager.GetString("LIBCODE_ZT0_8", resourceCulture);
        }
    }

    internal static string LICENSE_EXPIRED_OR_MISSING {
        get {
            return ResourceManager.GetString("LICENSE_EXPIRED_OR_MISSING", resourceCulture);
        }
    }

    internal static string LICENSE_MANAGER_NOTAVAILABLE {
        get {
            return ResourceManager.GetString("LICENSE_MANAGER_NOTAVAILABLE", resourceCulture);
        }
    }

    internal static string LICENSE_MISSINGFEATURE {
        get {
            return ResourceManager.GetString("LICENSE_MISSINGFEATURE", resourceCulture);
        }
    }

    internal static string LICENSE_NOT_FOUND {
        get {
            return ResourceManager.GetString("LICENSE_NOT_FOUND", resourceCulture);
        }
    }

    internal static string LICENSE_NOTALLOWED_INSTALL_TYPE {
        get {
            return ResourceManager.GetString("LICENSE_NOTALLOWED_INSTALL_TYPE", resourceCulture);
        }
    }

    internal static string LICENSE_UNLIMITED_COUNT {
        get {
            return ResourceManager.GetString("LICENSE_UNLIMITED_COUNT", resourceCulture);
        }
    }

    internal static string MACROPARSERCODE_IBO_1 {
        get {
            return ResourceManager.GetString("MACROPARSERCODE_IBO_1", resourceCulture);
        }
    }

    internal static string MACROPARSERCODE_IBO_2 {
        get {
            return ResourceManager.GetString("MACROPARSERCODE_IBO_2", resourceCulture);
        }
    }

    internal static string MACROPARSERCODE_IBO_3 {
        get {
            return ResourceManager.GetString("MACROPARSERCODE_IBO_3", resourceCulture);
        }
    }

    internal static string MACROPARSERCODE_IBO_4 {
        get {
            return ResourceManager.GetString("MACROPARSERCODE_IBO_4", resourceCulture);
        }
    }

    internal static string MACROPARSERCODE_IBO_5 {
        get {
            return ResourceManager.GetString("MACROPARSERCODE_IBO_5", resourceCulture);
        }
    }

    internal static string MACROPARSERCODE_IBO_6 {
        get {
            return ResourceManager.GetString("MACROPARSERCODE_IBO_6", resourceCulture);
        }
    }

    internal static string MACROPARSERCODE_IBO_7 {
        get {
            return ResourceManager.GetString("MACROPARSERCODE_IBO_7", resourceCulture);
        }
    }

    internal static string MACROPARSERCODE_IBO_8 {
        get {
            return ResourceManager.GetString("MACROPARSERCODE_IBO_8", resourceCulture);
        }
    }

    internal static string NodeCategory_Network {
        get {
            return ResourceManager.GetString("NodeCategory_Network", resourceCulture);
        }
    }

    internal static string NodeCategory_Other {
        get {
            return ResourceManager.GetString("NodeCategory_Other", resourceCulture);
        }
    }

    internal static string NodeCategory_Server {
        get {
            return ResourceManager.GetString("NodeCategory_Server", resourceCulture);
        }
    }

    internal static string OrionMessageLabel_AdvAlert_Long {
        get {
            return ResourceManager.GetString("OrionMessageLabel_AdvAlert_Long", resourceCulture);
        }
    }

    internal static string OrionMessageLabel_AdvAlert_Long_Plural {
        get {
            return ResourceManager.GetString("OrionMessageLabel_AdvAlert_Long_Plural", resourceCulture);
        }
    }

    internal static string OrionMessageLabel_AdvAlert_Short {
        get {
            return ResourceManager.GetString("OrionMessageLabel_AdvAlert_Short", resourceCulture);
        }
    }

    internal static string OrionMessageLabel_Audit {
        get {
            return ResourceManager.GetString("OrionMessageLabel_Audit", resourceCulture);
        }
    }

    internal static string OrionMessageLabel_BasicAlert_Long {
        get {
            return ResourceManager.GetString("OrionMessageLabel_BasicAlert_Long", resourceCulture);
        }
    }

    internal static string OrionMessageLabel_BasicAlert_Short {
        get {
            return ResourceManager.GetString("OrionMessageLabel_BasicAlert_Short", resourceCulture);
        }
    }

    internal static string OrionMessageLabel_Event {
        get {
            return ResourceManager.GetString("OrionMessageLabel_Event", resourceCulture);
        }
    }

    internal static string OrionMessageLabel_Syslog {
        get {
            return ResourceManager.GetString("OrionMessageLabel_Syslog", resourceCulture);
        }
    }

    internal static string OrionMessageLabel_Trap {
        get {
            return ResourceManager.GetString("OrionMessageLabel_Trap", resourceCulture);
        }
    }

    internal static string PasswordValidation_Message_MaxLengthExceeded {
        get {
            return ResourceManager.GetString("PasswordValidation_Message_MaxLengthExceeded", resourceCulture);
        }
    }

    internal static string Period_last_7_days {
        get {
            return ResourceManager.GetString("Period_last_7_days", resourceCulture);
        }
    }

    internal static string Period_past_2_hours {
        get {
            return ResourceManager.GetString("Period_past_2_hours", resourceCulture);
        }
    }

    internal static string Period_past_24_hours {
        get {
            return ResourceManager.GetString("Period_past_24_hours", resourceCulture);
        }
    }

    internal static string Period_past_hour {
        get {
            return ResourceManager.GetString("Period_past_hour", resourceCulture);
        }
    }

    internal static string Period_today {
        get {
            return ResourceManager.GetString("Period_today", resourceCulture);
        }
    }

    internal static string Period_yesterday {
        get {
            return ResourceManager.GetString("Period_yesterday", resourceCulture);
        }
    }

    internal static string ReportingPlugin_Account {
        get {
            return ResourceManager.GetString("ReportingPlugin_Account", resourceCulture);
        }
    }

    internal static string ReportingPlugin_Description {
        get {
            return ResourceManager.GetString("ReportingPlugin_Description", resourceCulture);
        }
    }

    internal static string ReportingPlugin_LastRun {
        get {
            return ResourceManager.GetString("ReportingPlugin_LastRun", resourceCulture);
        }
    }

    internal static string ReportingPlugin_Name {
        get {
            return ResourceManager.GetString("ReportingPlugin_Name", resourceCulture);
        }
    }

    internal static string ReportingPlugin_Website {
        get {
            return ResourceManager.GetString("ReportingPlugin_Website", resourceCulture);
        }
    }

    internal static string ServerType_additional {
        get {
            return ResourceManager.GetString("ServerType_additional", resourceCulture);
        }
    }

    internal static string ServerType_primary {
        get {
            return ResourceManager.GetString("ServerType_primary", resourceCulture);
        }
    }

    internal static string Sites_LocalSiteName {
        get {
            return ResourceManager.GetString("Sites_LocalSiteName", resourceCulture);
        }
    }

    internal static string SNMP_ERROR_31000 {
        get {
            return ResourceManager.GetString("SNMP_ERROR_31000", resourceCulture);
        }
    }

    internal static string SNMP_ERROR_31002 {
        get {
            return ResourceManager.GetString("SNMP_ERROR_31002", resourceCulture);
        }
    }

    internal static string SNMP_ERROR_31005 {
        get {
            return ResourceManager.GetString("SNMP_ERROR_31005", resourceCulture);
        }
    }

    internal static string SNMP_ERROR_31017 {
        get {
            return ResourceManager.GetString("SNMP_ERROR_31017", resourceCulture);
        }
    }

    internal static string SNMP_ERROR_31040 {
        get {
            return ResourceManager.GetString("SNMP_ERROR_31040", resourceCulture);
        }
    }

    internal static string SNMP_ERROR_31200 {
        get {
            return ResourceManager.GetString("SNMP_ERROR_31200", resourceCulture);
        }
    }

    internal static string SNMP_ERROR_31204 {
        get {
            return ResourceManager.GetString("SNMP_ERROR_31204", resourceCulture);
        }
    }

    internal static string SNMP_ERROR_31206 {
        get {
            return ResourceManager.GetString("SNMP_ERROR_31206", resourceCulture);
        }
    }

    internal static string SNMP_ERROR_31207 {
        get {
            return ResourceManager.GetString("SNMP_ERROR_31207", resourceCulture);
        }
    }

    internal static string SNMP_ERROR_31208 {
        get {
            return ResourceManager.GetString("SNMP_ERROR_31208", resourceCulture);
        }
    }

    internal static string SNMP_ERROR_31209 {
        get {
            return ResourceManager.GetString("SNMP_ERROR_31209", resourceCulture);
        }
    }

    internal static string SNMP_ERROR_31210 {
        get {
            return ResourceManager.GetString("SNMP_ERROR_31210", resourceCulture);
        }
    }

    internal static string SNMP_ERROR_31211 {
        get {
            return ResourceManager.GetString("SNMP_ERROR_31211", resourceCulture);
        }
    }

    internal static string SNMP_ERROR_31212 {
        get {
            return ResourceManager.GetString("SNMP_ERROR_31212", resourceCulture);
        }
    }

    internal static string SNMP_ERROR_31214 {
        get {
            return ResourceManager.GetString("SNMP_ERROR_31214", resourceCulture);
        }
    }

    internal static string SNMP_ERROR_31215 {
        get {
            return ResourceManager.GetString("SNMP_ERROR_31215", resourceCulture);
        }
    }

    internal static string SNMP_ERROR_31216 {
        get {
            return ResourceManager.GetString("SNMP_ERROR_31216", resourceCulture);
        }
    }

    internal static string SNMP_ERROR_31217 {
        get {
            return ResourceManager.GetString("SNMP_ERROR_31217", resourceCulture);
        }
    }

    internal static string SNMP_ERROR_31218 {
        get {
            return ResourceManager.GetString("SNMP_ERROR_31218", resourceCulture);
        }
    }

    internal static string SNMP_ERROR_31219 {
        get {
            return ResourceManager.GetString("SNMP_ERROR_31219", resourceCulture);
        }
    }

    internal static string SNMP_ERROR_31221 {
        get {
            return ResourceManager.GetString("SNMP_ERROR_31221", resourceCulture);
        }
    }

    internal static string SNMP_ERROR_31222 {
        get {
            return ResourceManager.GetString("SNMP_ERROR_31222", resourceCulture);
        }
    }

    internal static string SNMP_ERROR_31224 {
        get {
            return ResourceManager.GetString("SNMP_ERROR_31224", resourceCulture);
        }
    }

    internal static string SNMP_ERROR_31225 {
        get {
            return ResourceManager.GetString("SNMP_ERROR_31225", resourceCulture);
        }
    }

    internal static string SwisEntityMacros_PreviousValuesCategory {
        get {
            return ResourceManager.GetString("SwisEntityMacros_PreviousValuesCategory", resourceCulture);
        }
    }

    internal static string SwisEntityMacros_PreviousValueTitle {
        get {
            return ResourceManager.GetString("SwisEntityMacros_PreviousValueTitle", resourceCulture);
        }
    }

    internal static string ThresholdOperatorEnum_Equal {
        get {
            return ResourceManager.GetString("ThresholdOperatorEnum_Equal", resourceCulture);
        }
    }

    internal static string ThresholdOperatorEnum_Greater {
        get {
            return ResourceManager.GetString("ThresholdOperatorEnum_Greater", resourceCulture);
        }
    }

    internal static string ThresholdOperatorEnum_GreaterOrEqual {
        get {
            return ResourceManager.GetString("ThresholdOperatorEnum_GreaterOrEqual", resourceCulture);
        }
    }

    internal static string ThresholdOperatorEnum_Less {
        get {
            return ResourceManager.GetString("ThresholdOperatorEnum_Less", resourceCulture);
        }
    }

    internal static string ThresholdOperatorEnum_LessOrEqual {
        get {
            return ResourceManager.GetString("ThresholdOperatorEnum_LessOrEqual", resourceCulture);
        }
    }

    internal static string ThresholdOperatorEnum_NotEqual {
        get {
            return ResourceManager.GetString("ThresholdOperatorEnum_NotEqual", resourceCulture);
        }
    }

    internal static string ThresholdType_Dynamic {
        get {
            return ResourceManager.GetString("ThresholdType_Dynamic", resourceCulture);
        }
    }

    internal static string ThresholdType_Global {
        get {
            return ResourceManager.GetString("ThresholdType_Global", resourceCulture);
        }
    }

    internal static string ThresholdType_Static {
        get {
            return ResourceManager.GetString("ThresholdType_Static", resourceCulture);
        }
    }

    internal static string TimeFormat_NoResponse {
        get {
            return ResourceManager.GetString("TimeFormat_NoResponse", resourceCulture);
        }
    }

    internal static string WEBJS_AB0_26 {
        get {
            return ResourceManager.GetString("WEBJS_AB0_26", resourceCulture);
        }
    }

    internal static string WEBJS_AK0_27 {
        get {
            return ResourceManager.GetString("WEBJS_AK0_27", resourceCulture);
        }
    }

    internal static string WEBJS_AK0_28 {
        get {
            return ResourceManager.GetString("WEBJS_AK0_28", resourceCulture);
        }
    }

    internal static string WEBJS_AK0_72 {
        get {
            return ResourceManager.GetString("WEBJS_AK0_72", resourceCulture);
        }
    }

    internal static string WEBJS_JK0_01 {
        get {
            return ResourceManager.GetString("WEBJS_JK0_01", resourceCulture);
        }
    }

    internal static string WEBJS_PS1_23 {
        get {
            return ResourceManager.GetString("WEBJS_PS1_23", resourceCulture);
        }
    }

    internal static string WEBJS_PS1_24 {
        get {
            return ResourceManager.GetString("WEBJS_PS1_24", resourceCulture);
        }
    }

    internal static string WEBJS_TM0_145 {
        get {
            return ResourceManager.GetString("WEBJS_TM0_145", resourceCulture);
        }
    }

    internal static string WEBJS_TM0_146 {
        get {
            return ResourceManager.GetString("WEBJS_TM0_146", resourceCulture);
        }
    }
}
