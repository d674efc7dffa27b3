namespace ValteMex.Orion.Core.Common.MacroParsing
{
    /// <summary>
    /// Provides constants that a plugin can use for its static IMacroDefinition definitions.
    /// </summary>
    public class MacroDefinitionConstants
    {
        /// <summary>
        /// Today
        /// </summary>
        public const string Today = "Today";

        /// <summary>
        /// PastHour
        /// </summary>
        public const string PastHour = "PastHour";

        /// <summary>
        /// Past2Hours
        /// </summary>
        public const string Past2Hours = "Past2Hours";


        /// <summary>
        /// Past24Hours
        /// </summary>
        public const string Past24Hours = "Past24Hours";

        /// <summary>
        /// Yesterday
        /// </summary>
        public const string Yesterday = "Yesterday";

        /// <summary>
        /// Last7Days
        /// </summary>
        public const string Last7Days = "Last7Days";

        /// <summary>
        /// DateTime
        /// </summary>
        public const string DateTime = "DateTime";

        /// <summary>
        /// Date
        /// </summary>
        public const string Date = "Date";

        /// <summary>
        /// LongDate
        /// </summary>
        public const string LongDate = "LongDate";

        /// <summary>
        /// MediumDate
        /// </summary>
        public const string MediumDate = "MediumDate";

        /// <summary>
        /// ShortDate
        /// </summary>
        public const string ShortDate = "ShortDate";

        /// <summary>
        /// Time
        /// </summary>
        public const string Time = "Time";

        /// <summary>
        /// LongTime
        /// </summary>
        public const string LongTime = "LongTime";

        /// <summary>
        /// MediumTime
        /// </summary>
        public const string MediumTime = "MediumTime";

        /// <summary>
        /// ShortTime
        /// </summary>
        public const string ShortTime = "ShortTime";

        /// <summary>
        /// Day
        /// </summary>
        public const string DayOfWeek = "DayOfWeek";

        /// <summary>
        /// Deprecated. Use DayOfWeek.
        /// </summary>
        public const string Day = "Day";

        /// <summary>
        /// DD
        /// </summary>
        public const string DD = "DD";

        /// <summary>
        /// DayOfMonth
        /// </summary>
        public const string DayOfMonth = "DayOfMonth";

        /// <summary>
        /// Hour in 24 hour format (2-digit)
        /// </summary>
        public const string HH = "HH";

        /// <summary>
        /// N
        /// </summary>
        public const string N = "N";

        /// <summary>
        /// S
        /// </summary>
        public const string S = "S";

        /// <summary>
        /// AbbreviatedDayOfWeek
        /// </summary>
        public const string AbbreviatedDayOfWeek = "AbbreviatedDayOfWeek";

        /// <summary>
        /// LocalDayOfWeek
        /// </summary>
        public const string LocalDayOfWeek = "LocalDayOfWeek";

        /// <summary>
        /// Deprecated. Use MonthName
        /// </summary>
        public const string Month = "Month";

        /// <summary>
        /// MM
        /// </summary>
        public const string MM = "MM";

        /// <summary>
        /// AbbreviatedMonth
        /// </summary>
        public const string AbbreviatedMonth = "AbbreviatedMonth";

        /// <summary>
        /// MonthName
        /// </summary>
        public const string MonthName = "MonthName";

        /// <summary>
        /// LocalMonthName
        /// </summary>
        public const string LocalMonthName = "LocalMonthName";

        /// <summary>
        /// DayOfYear
        /// </summary>
        public const string DayOfYear = "DayOfYear";

        /// <summary>
        /// Year2
        /// </summary>
        public const string Year2 = "Year2";

        /// <summary>
        /// Year
        /// </summary>
        public const string Year = "Year";

        /// <summary>
        /// Hour
        /// </summary>
        public const string Hour = "Hour";

        /// <summary>
        /// Minute
        /// </summary>
        public const string Minute = "Minute";

        /// <summary>
        /// Second
        /// </summary>
        public const string Second = "Second";

        /// <summary>
        /// AMPM
        /// </summary>
        public const string AMPM = "AMPM";

        /// <summary>
        /// Version
        /// </summary>
        public const string Version = "Version";

        /// <summary>
        /// Copyright
        /// </summary>
        public const string Copyright = "Copyright";

        /// <summary>
        /// Release
        /// </summary>
        public const string Release = "Release";

        /// <summary>
        /// Application
        /// </summary>
        public const string Application = "Application";

        /// <summary>
        /// DefaultEmailTo
        /// </summary>
        public const string DefaultEmailTo = "DefaultEmailTo";

        /// <summary>
        /// DefaultEmailFrom
        /// </summary>
        public const string DefaultEmailFrom = "DefaultEmailFrom";

        /// <summary>
        /// DefaultEmailCC
        /// </summary>
        public const string DefaultEmailCC = "DefaultEmailCC";

        /// <summary>
        /// DefaultEmailSmtpAddress
        /// </summary>
        public const string DefaultEmailSmtpAddress = "DefaultEmailSmtpAddress";

        /// <summary>
        /// DefaultEmailSmtpPort
        /// </summary>
        public const string DefaultEmailSmtpPort = "DefaultEmailSmtpPort";

        /// <summary>
        /// DefaultEmailSmtpSSL
        /// </summary>
        public const string DefaultEmailSmtpSSL = "DefaultEmailSmtpSSL";

        /// <summary>
        /// DefaultEmailUserName
        /// </summary>
        public const string DefaultEmailUserName = "DefaultEmailUserName";

        /// <summary>
        /// DefaultEmailPassword
        /// </summary>
        public const string DefaultEmailPassword = "DefaultEmailPassword";

        /// <summary>
        /// DefaultEmailBCC
        /// </summary>
        public const string DefaultEmailBCC = "DefaultEmailBCC";

        /// <summary>
        /// DefaultEmailSenderName
        /// </summary>
        public const string DefaultEmailSenderName = "DefaultEmailSenderName";

        /// <summary>
        /// DefaultEmailSupportTLS
        /// </summary>
        public const string DefaultEmailSupportTLS = "DefaultEmailSupportTLS";

        /// <summary>
        /// Account
        /// </summary>
        public const string Account = "Account";

        /// <summary>
        /// Name of the Report that is currently running.
        /// </summary>
        public const string ScheduleName = "ScheduleName";

        /// <summary>
        /// Description of the report that is currently running.
        /// </summary>
        public const string ScheduleDescription = "ScheduleDescription";

        /// <summary>
        /// Last time that report was run
        /// </summary>
        public const string LastRun = "LastRun";

        /// <summary>
        /// Logged in user's website address
        /// </summary>
        public const string Website = "Website";

        /// <summary>
        /// AlertID
        /// </summary>
        public const string AlertID = "AlertID";

        /// <summary>
        /// AlertDefID
        /// </summary>
        public const string AlertDefID = "AlertDefID";

        /// <summary>
        /// AlertName
        /// </summary>
        public const string AlertName = "AlertName";

        /// <summary>
        /// AlertDescription
        /// </summary>
        public const string AlertDescription = "AlertDescription";

        /// <summary>
        /// AlertMessage
        /// </summary>
        public const string AlertMessage = "AlertMessage";

        /// <summary>
        /// Alert's object ID - better documented as AlertObjectID. AlertObjectID1/AlertObjectID2 resolve to same thing and are key to customizing your actions for different object types.
        /// </summary>
        public const string AlertObjectID = "AlertObjectID";

        /// <summary>
        /// AlertActiveID
        /// </summary>
        public const string AlertActiveID = "AlertActiveID";

        /// <summary>
        /// ObjectType
        /// </summary>
        public const string ObjectType = "ObjectType";

        /// <summary>
        /// Severity
        /// </summary>
        public const string Severity = "Severity";

        /// <summary>
        /// LastEdit
        /// </summary>
        public const string LastEdit = "LastEdit";

        /// <summary>
        /// AlertTriggerTime
        /// </summary>
        public const string AlertTriggerTime = "AlertTriggerTime";

        /// <summary>
        /// LongAlertTriggerTime
        /// </summary>
        public const string LongAlertTriggerTime = "LongAlertTriggerTime";

        /// <summary>
        /// Acknowledged
        /// </summary>
        public const string Acknowledged = "Acknowledged";

        /// <summary>
        /// AcknowledgedBy
        /// </summary>
        public const string AcknowledgedBy = "AcknowledgedBy";

        /// <summary>
        /// AcknowledgedTime
        /// </summary>
        public const string AcknowledgedTime = "AcknowledgedTime";

        /// <summary>
        /// AcknowledgeUrl
        /// </summary>
        public const string AcknowledgeUrl = "AcknowledgeUrl";

        /// <summary>
        /// AcknowledgeLink
        /// </summary>
        public const string AcknowledgeLink = "AcknowledgeLink";

        /// <summary>
        /// AlertTriggerCount
        /// </summary>
        public const string AlertTriggerCount = "AlertTriggerCount";

        /// <summary>
        /// Notes
        /// </summary>
        public const string Notes = "Notes";

        /// <summary>
        /// AlertResetTime
        /// </summary>
        public const string AlertResetTime = "AlertResetTime";

        /// <summary>
        /// DetailsUrl
        /// </summary>
        public const string DetailsUrl = "DetailsUrl";

        /// <summary>
        /// TimeOfDay
        /// </summary>
        public const string AlertTimeOfDay = "TimeOfDay";

        /// <summary>
        /// AlertDetailsUrl
        /// </summary>
        public const string AlertDetailsUrl = "AlertDetailsUrl";

        /// <summary>
        /// DownTime
        /// </summary>
        public const string DownTime = "DownTime";
        
        /// <summary>
        /// GroupStatusRootCause
        /// </summary>
        public const string GroupStatusRootCause = "GroupStatusRootCause";

        /// <summary>
        /// Discovered Items
        /// </summary>
        public const string DiscoveredItems = "DiscoveredItems";
    }
}
