/*
 * Pairs a message text with an AlertMigrationCode severity, both serialized by data contract. The
 * static properties expose the fixed message texts; each returns a localized resource string and
 * is not part of the serialized contract.
 */
using System.Runtime.Serialization;
using ValteMex.Orion.Alerting.Models.Strings;

namespace ValteMex.Orion.Core.Models.Alerting
{
    [DataContract(Name = "AlertMigrationMessage")]
    public class AlertMigrationMessage
    {
        #region Const strings for MessageDesigner
        /// <summary>
        /// Each getter returns its Resources entry directly, with no caching in this class, so
        /// callers see the resource as it resolves at call time.
        /// </summary>
        public static string MsgDateTimeKindFieldConstWarning
        {
            get { return Resources.LIBCODE_VL0_4; }
        }
        public static string MsgDateTimeKindFieldFieldWarning
        {
            get { return Resources.LIBCODE_VL0_5; }
        }
        public static string MsgBasicAlertMovedToPrimaryEngine
        {
            get { return Resources.LIBCODE_VL0_6; }
        }
        public static string MsgC1QConditionMigratedAsSQL
        {
            get { return Resources.LIBCODE_VL0_7; }
        }
        public static string MsgMigrationFailed
        {
            get { return Resources.LIBCODE_VL0_8; }
        }
        public static string MsgBadTriggerCondition
        {
            get { return Resources.LIBCODE_IT0_10; }
        }
        public static string MsgMigrationSkipped
        {
            get { return Resources.LIBCODE_VL0_9; }
        }
        public static string MsgTimeOfDayMigrationError
        {
            get { return Resources.LIBCODE_VL0_10; }
        }
        public static string MsgActionMigrationError
        {
            get { return Resources.LIBCODE_VL0_11; }
        }
        public static string MsgBasicActionMigrationError
        {
            get { return Resources.LIBCODE_VL0_12; }
        }
        public static string MsgBasicAlertAffectedObjectsForTriggerConditionMigrationError
        {
            get { return Resources.LIBCODE_VL0_13; }
        }
        public static string MsgBasicAlertAffectedObjectsForSuppressionMigrationError
        {
            get { return Resources.LIBCODE_TM0_1; }
        }
        public static string MsgMigrationNotSupported
        {
            get { return Resources.LIBCODE_IT0_13; }
        }
        public static string MsgNcmActionMigrationNotSupported
        {
            get { return Resources.LIBCODE_TM0_2; }
        }
        public static string MsgActiveAlertsMigrationWarning
        {
            get { return Resources.LIBCODE_OM0_2; }
        }

        public static string MsgFailGetUris
        {
            get { return Resources.LIBCODE_OM0_3; }
        }

        public static string MsgUnableToEnableMigratedAlertWarning
        {
            get { return Resources.LIBCODE_OM0_4; }
        }

        public static string MsgUnableToDisableOldAlertWarning
        {
            get { return Resources.LIBCODE_OM0_5; }
        }

        public static string MsgAlertNotSavedCompletely
        {
            get { return Resources.LIBCODE_TM0_3; }
        }

        #endregion

        /// <summary>
        /// The data-member name follows the property name as spelled, Messsage, so renaming the
        /// property changes the serialized contract.
        /// </summary>
        [DataMember]
        public string Messsage { get; set; }
        /// <summary>
        /// Serialized with the text, so a receiver gets both the message and its code.
        /// </summary>
        [DataMember]
        public AlertMigrationCode Severity { get; set; }

        /// <summary>
        /// Leaves Messsage null and Severity at the enum's default value.
        /// </summary>
        public AlertMigrationMessage() { }

        /// <summary>
        /// Stores both values as given; a null message is not rejected.
        /// </summary>
        public AlertMigrationMessage(string messsage, AlertMigrationCode severity)
        {
            Messsage = messsage;
            Severity = severity;
        }
    }
}
