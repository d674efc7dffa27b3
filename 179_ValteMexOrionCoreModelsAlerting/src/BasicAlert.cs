using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Orion.Core.Models.Alerting
{
    /// <summary>
    /// Basic alert record, with its suppressions and actions attached.
    /// </summary>
    public class BasicAlert
    {
        /// <summary>
        /// Id of Orion server or additional AwPoller (Alerting Engine) that is running this alert
        /// </summary>
        public int EngineID { get; set; }

        /// <summary>
        /// Primary key to the table
        /// </summary>
        public int AlertID { get; set; }
        
        /// <summary>
        /// Guid of the alert definition, kept apart from the integer AlertID key.
        /// </summary>
        public Guid AlertDefID { get; set; }

        /// <summary>
        /// Name of the alert
        /// </summary>
        public string AlertName { get; set; }

        /// <summary>
        /// Whether or not the alert is currently active
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// Description of the alert (supplied by the user)
        /// </summary>
        public string AlertDescription { get; set; }

        /// <summary>
        /// The time of day the alert should start being evaluated
        /// </summary>
        public DateTime? StartTime { get; set; }

        /// <summary>
        /// The time of day the alert should stop being evaluated
        /// </summary>
        public DateTime? EndTime { get; set; }

        /// <summary>
        /// The days of the week that the alert is applicable (it will not evaluate otherwise)
        /// </summary>
        public string DOW { get; set; }

        /// <summary>
        /// The list of NetObject shortcuts this alert applies to
        /// </summary>
        public string NetObjects { get; set; }

        /// <summary>
        /// This appears to be left over from V1 (maybe used by 3rd party code?)
        /// It contains the PropertyID of the property in the new TriggerCondition
        /// </summary>
        public int? PropertyID { get; set; }

        /// <summary>
        /// The V2/V3 trigger alert condition
        /// </summary>
        public string Trigger { get; set; }

        /// <summary>
        /// The V2/V3 reset alert condition
        /// </summary>
        public string Reset { get; set; }

        /// <summary>
        /// Length of time (in minutes) that the Trigger must be sustained before the alert will fire
        /// </summary>
        public int? Sustained { get; set; }

        /// <summary>
        /// The default subject text for trigger alert actions to supply to the recipient
        /// </summary>
        public string TriggerSubjectTemplate { get; set; }

        /// <summary>
        /// The default message body for trigger alert actions to supply to the recipient
        /// </summary>
        public string TriggerMessageTemplate { get; set; }

        /// <summary>
        /// The default subject text for reset alert actions to supply to the recipient
        /// </summary>
        public string ResetSubjectTemplate { get; set; }

        /// <summary>
        /// The default message body for reset alert actions to supply to the recipient
        /// </summary>
        public string ResetMessageTemplate { get; set; }

        /// <summary>
        /// How often the alert should be evaluated
        /// </summary>
        public int? Frequency { get; set; }

        /// <summary>
        /// The default email addresses that alert action emails should be sent to
        /// </summary>
        public string EMailAddresses { get; set; }

        /// <summary>
        /// The default Reply-to name header for alert actions that send email
        /// </summary>
        public string ReplyName { get; set; }

        /// <summary>
        /// The default Reply-to address header for alert actions that send email
        /// </summary>
        public string ReplyAddress { get; set; }

        /// <summary>
        /// The default log file path if alert action will select a Log File as target
        /// </summary>
        public string LogFile { get; set; }

        /// <summary>
        /// The default message to html encode and put on the log path if alert action will select a Log File as target
        /// </summary>
        public string LogMessage { get; set; }

        /// <summary>
        /// The V2/V3 trigger action application/script to run
        /// </summary>
        public string ShellTrigger { get; set; }

        /// <summary>
        /// The V2/V3 reset action application/script to run
        /// </summary>
        public string ShellReset { get; set; }

        /// <summary>
        /// Kind of suppression; stored as free text.
        /// </summary>
        public string SuppressionType { get; set; }

        /// <summary>
        /// The V2 condition on the fact alert shouldn't fire
        /// </summary>
        public string Suppression { get; set; }

        /// <summary>
        /// Parses the comma-separated Suppression string into ids. For example, "3,7" gives [3, 7].
        /// </summary>
        public int[] SuppressionIds
        {
            get 
            {
                // A null or empty Suppression gives an empty array, not null.
                if (string.IsNullOrEmpty(Suppression))
                {
                    return new int[0];
                }

                // Throws FormatException on any non-numeric item, including blanks such as "3,,7"
                // or a trailing comma. Spaces around a number are accepted by int.Parse.
                return Suppression.Split(',').Select(int.Parse).ToArray();
            }
        }

        /// <summary>
        /// Switch that determines if NotificationSettings should be used to show additional notification options in UI.
        /// Default value is false.
        /// </summary>
        public bool NotifyEnabled { get; set; }

        /// <summary>
        /// Additional and extensible notification properties
        /// </summary>
        public string NotificationSettings { get; set; }

        /// <summary>
        /// Defaults to an empty sequence, never null, unless set to null.
        /// </summary>
        public IEnumerable<BasicAlertSuppression> Suppressions { get; set; }

        /// <summary>
        /// Actions of the alert. The name "Ations" is part of the public surface.
        /// </summary>
        public IEnumerable<BasicAlertAction> Ations { get; set; }

        /// <summary>
        /// Starts both collections empty so callers can enumerate them without null checks.
        /// </summary>
        public BasicAlert()
        {
            Suppressions = Enumerable.Empty<BasicAlertSuppression>();
            Ations = Enumerable.Empty<BasicAlertAction>();
        }
    }
}
