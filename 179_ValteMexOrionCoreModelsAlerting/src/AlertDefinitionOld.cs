/*
 * Mirrors, for XmlSerializer, the XML of legacy alert definitions: an AlertDefinitions root holds
 * repeated AlertDefinition elements, each carrying its settings as attributes and an AlertActions
 * child that holds repeated AlertAction elements. Most values stay as raw strings, so whatever
 * text the file holds reads back unchanged; a few numeric attributes are typed and parsed by the
 * serializer. Properties marked XmlIgnore turn stored text and numbers into bool and TimeSpan
 * values on each read without changing state. The classes do no validation, so callers must handle
 * nulls from missing attributes.
 */
using System;
using System.Xml.Serialization;
using ValteMex.Internationalization.Exceptions;
using ValteMex.Orion.Common;
using ValteMex.InformationService.Contract2;

namespace ValteMex.Orion.Core.Models.Alerting
{
    #region Old alert condition structures

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute("AlertAction")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class AlertAction
    {

        /// <summary>
        /// Backs ActionDefID as plain text, so the serializer writes back exactly what it read and
        /// never checks the format.
        /// </summary>
        private string actionDefIDField;

        /// <summary>
        /// Stored on its own; nothing in these classes ties it to the AlertDefID of the definition
        /// that holds this action.
        /// </summary>
        private string alertDefIDField;

        /// <summary>
        /// Raw TriggerAction text; TriggerActionBool reads it at every access rather than keeping
        /// its own copy.
        /// </summary>
        private string triggerActionField;

        /// <summary>
        /// ExecuteIfAcknowledged has no bool helper, so callers must interpret this text
        /// themselves.
        /// </summary>
        private string executeIfAcknowledgedField;

        /// <summary>
        /// Typed int, so the serializer parses the attribute: a missing attribute leaves 0 and
        /// non-numeric text makes deserialization fail.
        /// </summary>
        private int timeOffsetField;

        /// <summary>
        /// Same parsing rules as timeOffsetField.
        /// </summary>
        private int repeatIntervalField;

        /// <summary>
        /// Start and end times are kept as unparsed text; no time format is checked here.
        /// </summary>
        private string startTimeField;

        private string endTimeField;

        /// <summary>
        /// Days-of-week text, stored without parsing or validation.
        /// </summary>
        private string dOWField;

        /// <summary>
        /// A byte, so the attribute must lie in 0 to 255; for example SortOrder="300" makes
        /// deserialization fail.
        /// </summary>
        private byte sortOrderField;

        /// <summary>
        /// Action type is free text with no check against any set of known types.
        /// </summary>
        private string actionTypeField;

        private string titleField;

        private string targetField;

        /// <summary>
        /// The four parameters are untyped text, and these classes give them no fixed meaning.
        /// </summary>
        private string parameter1Field;

        private string parameter2Field;

        private string parameter3Field;

        private string parameter4Field;

        /// <summary>
        /// Stored as given, with no link to AlertDefinitionOld.ObjectType.
        /// </summary>
        private string netObjectTypeField;

        /// <summary>
        /// XmlIgnore keeps this derived value out of the XML; it has no setter and recomputes from
        /// TriggerAction on each read.
        /// </summary>
        [XmlIgnore]
        public bool TriggerActionBool
        {
            // A missing TriggerAction attribute gives false, as does any value other than "true",
            // in any case.
            get { return string.Equals(TriggerAction, "true", StringComparison.OrdinalIgnoreCase); }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ActionDefID
        {
            // Getters and setters here only pass the backing field through; XmlSerializer needs
            // both public, using the getter when writing and the setter when reading.
            get
            {
                return this.actionDefIDField;
            }
            set
            {
                this.actionDefIDField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string AlertDefID
        {
            get
            {
                return this.alertDefIDField;
            }
            set
            {
                this.alertDefIDField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string TriggerAction
        {
            get
            {
                return this.triggerActionField;
            }
            // Assigning TriggerAction changes TriggerActionBool at once, because that property
            // reads this field directly.
            set
            {
                this.triggerActionField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ExecuteIfAcknowledged
        {
            get
            {
                return this.executeIfAcknowledgedField;
            }
            set
            {
                this.executeIfAcknowledgedField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int TimeOffset
        {
            get
            {
                return this.timeOffsetField;
            }
            set
            {
                this.timeOffsetField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int RepeatInterval
        {
            get
            {
                return this.repeatIntervalField;
            }
            set
            {
                this.repeatIntervalField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string StartTime
        {
            get
            {
                return this.startTimeField;
            }
            set
            {
                this.startTimeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string EndTime
        {
            get
            {
                return this.endTimeField;
            }
            set
            {
                this.endTimeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string DOW
        {
            get
            {
                return this.dOWField;
            }
            set
            {
                this.dOWField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte SortOrder
        {
            get
            {
                return this.sortOrderField;
            }
            // As a byte the field cannot hold an out-of-range value; parsing fails before this
            // setter runs.
            set
            {
                this.sortOrderField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ActionType
        {
            get
            {
                return this.actionTypeField;
            }
            set
            {
                this.actionTypeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Title
        {
            get
            {
                return this.titleField;
            }
            set
            {
                this.titleField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Target
        {
            get
            {
                return this.targetField;
            }
            set
            {
                this.targetField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Parameter1
        {
            get
            {
                return this.parameter1Field;
            }
            set
            {
                this.parameter1Field = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Parameter2
        {
            get
            {
                return this.parameter2Field;
            }
            set
            {
                this.parameter2Field = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Parameter3
        {
            get
            {
                return this.parameter3Field;
            }
            set
            {
                this.parameter3Field = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Parameter4
        {
            get
            {
                return this.parameter4Field;
            }
            set
            {
                this.parameter4Field = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string NetObjectType
        {
            get
            {
                return this.netObjectTypeField;
            }
            set
            {
                this.netObjectTypeField = value;
            }
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute("AlertDefinition")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class AlertDefinitionOld
    {

        /// <summary>
        /// Not marked as an attribute, so XmlSerializer maps it to an AlertActions child element
        /// whose AlertAction items sit directly inside it.
        /// </summary>
        private AlertActionsList alertActionsField;

        /// <summary>
        /// Definition id as text; it is not parsed into a Guid here.
        /// </summary>
        private string alertDefIDField;

        private string alertNameField;

        private string alertDescriptionField;

        /// <summary>
        /// Raw Enabled text behind EnabledBool, where null counts as enabled.
        /// </summary>
        private string enabledField;

        private string startTimeField;

        private string endTimeField;

        private string dOWField;

        /// <summary>
        /// Trigger, reset and suppression each keep a query and a design string; these classes
        /// never compare them or derive one from the other.
        /// </summary>
        private string triggerQueryField;

        private string triggerQueryDesignField;

        private string resetQueryField;

        private string resetQueryDesignField;

        private string suppressionQueryField;

        private string suppressionQueryDesignField;

        /// <summary>
        /// Seconds, as TriggerSustainedTimeSpan reads it: 120 gives two minutes.
        /// </summary>
        private long triggerSustainedField;

        /// <summary>
        /// Seconds as well, read by ResetSustainedTimeSpan.
        /// </summary>
        private long resetSustainedField;

        /// <summary>
        /// Time values such as this one, BlockUntil and LastErrorTime stay as text and are never
        /// parsed here.
        /// </summary>
        private string lastExecuteTimeField;

        /// <summary>
        /// Seconds between executions as read by ExecuteIntervalTimeSpan; 0 gives TimeSpan.Zero.
        /// </summary>
        private long executeIntervalField;

        private string blockUntilField;

        /// <summary>
        /// ResponseTime has no TimeSpan helper, so its unit is left to callers.
        /// </summary>
        private long responseTimeField;

        private string lastErrorTimeField;

        private string lastErrorField;

        private string objectTypeField;

        /// <summary>
        /// IgnoreTimeout stays text with no bool helper, unlike Enabled and NotifyEnabled.
        /// </summary>
        private string ignoreTimeoutField;

        /// <summary>
        /// Raw NotifyEnabled text; NotifyEnabledBool treats null as true.
        /// </summary>
        private string notifyEnabled;

        /// <summary>
        /// Notification settings are kept as one opaque string and are not parsed by this class.
        /// </summary>
        private string notificationSettings;

        /// <summary>
        /// A missing Enabled attribute reads as true, the reverse of TriggerActionBool; otherwise
        /// only a case-insensitive "true" counts, so "TRUE" gives true while "1", "yes" and an
        /// empty attribute give false, because only null is defaulted.
        /// </summary>
        [XmlIgnore]
        public bool EnabledBool
        {
            get { return (Enabled ?? "true").Equals("true", StringComparison.OrdinalIgnoreCase); }
        }

        /// <summary>
        /// Same rule as EnabledBool applied to NotifyEnabled: null gives true, an empty string
        /// false.
        /// </summary>
        [XmlIgnore]
        public bool NotifyEnabledBool
        {
            get { return (NotifyEnabled ?? "true").Equals("true", StringComparison.OrdinalIgnoreCase); }
        }

        /// <summary>
        /// Treats ExecuteInterval as seconds: 300 gives five minutes, and a negative count gives a
        /// negative span.
        /// </summary>
        [XmlIgnore]
        public TimeSpan ExecuteIntervalTimeSpan
        {
            // TimeSpan.FromSeconds throws OverflowException when the count exceeds TimeSpan's
            // range, which a large long can reach.
            get { return TimeSpan.FromSeconds(ExecuteInterval); }
        }

        /// <summary>
        /// ResetSustained in seconds; for example 90 gives one minute thirty.
        /// </summary>
        [XmlIgnore]
        public TimeSpan ResetSustainedTimeSpan
        {
            get { return TimeSpan.FromSeconds(ResetSustained); }
        }

        /// <summary>
        /// TriggerSustained in seconds, with the same overflow behaviour as
        /// ExecuteIntervalTimeSpan.
        /// </summary>
        [XmlIgnore]
        public TimeSpan TriggerSustainedTimeSpan
        {
            get { return TimeSpan.FromSeconds(TriggerSustained); }
        }

        /// <remarks/>
        public AlertActionsList AlertActions
        {
            get
            {
                return this.alertActionsField;
            }
            // A null value leaves the AlertActions element out when writing.
            set
            {
                this.alertActionsField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string AlertDefID
        {
            get
            {
                return this.alertDefIDField;
            }
            set
            {
                this.alertDefIDField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string AlertName
        {
            get
            {
                return this.alertNameField;
            }
            set
            {
                this.alertNameField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string AlertDescription
        {
            get
            {
                return this.alertDescriptionField;
            }
            set
            {
                this.alertDescriptionField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Enabled
        {
            get
            {
                return this.enabledField;
            }
            set
            {
                this.enabledField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string StartTime
        {
            get
            {
                return this.startTimeField;
            }
            set
            {
                this.startTimeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string EndTime
        {
            get
            {
                return this.endTimeField;
            }
            set
            {
                this.endTimeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string DOW
        {
            get
            {
                return this.dOWField;
            }
            set
            {
                this.dOWField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string TriggerQuery
        {
            get
            {
                return this.triggerQueryField;
            }
            set
            {
                this.triggerQueryField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string TriggerQueryDesign
        {
            get
            {
                return triggerQueryDesignField;
            }
            set
            {
                triggerQueryDesignField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ResetQuery
        {
            get
            {
                return this.resetQueryField;
            }
            set
            {
                this.resetQueryField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ResetQueryDesign
        {
            get
            {
                return resetQueryDesignField;
            }
            set
            {
                resetQueryDesignField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string SuppressionQuery
        {
            get
            {
                return this.suppressionQueryField;
            }
            set
            {
                this.suppressionQueryField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string SuppressionQueryDesign
        {
            get
            {
                return suppressionQueryDesignField;
            }
            set
            {
                suppressionQueryDesignField = value;
            }
        }

        /// <summary>
        /// Stored as a seconds count; changing it changes TriggerSustainedTimeSpan immediately,
        /// since that property keeps no copy.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public long TriggerSustained
        {
            get
            {
                return this.triggerSustainedField;
            }
            set
            {
                this.triggerSustainedField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public long ResetSustained
        {
            get
            {
                return this.resetSustainedField;
            }
            set
            {
                this.resetSustainedField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string LastExecuteTime
        {
            get
            {
                return this.lastExecuteTimeField;
            }
            set
            {
                this.lastExecuteTimeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public long ExecuteInterval
        {
            get
            {
                return this.executeIntervalField;
            }
            set
            {
                this.executeIntervalField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string BlockUntil
        {
            get
            {
                return this.blockUntilField;
            }
            set
            {
                this.blockUntilField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public long ResponseTime
        {
            get
            {
                return this.responseTimeField;
            }
            set
            {
                this.responseTimeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string LastErrorTime
        {
            get
            {
                return this.lastErrorTimeField;
            }
            set
            {
                this.lastErrorTimeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string LastError
        {
            get
            {
                return this.lastErrorField;
            }
            set
            {
                this.lastErrorField = value;
            }
        }

        /// <summary>
        /// XmlAttribute() is the short form of XmlAttributeAttribute(), so ObjectType maps to an
        /// attribute like the properties above.
        /// </summary>
        [XmlAttribute()]
        public string ObjectType
        {
            get
            {
                return this.objectTypeField;
            }
            set
            {
                this.objectTypeField = value;
            }
        }

        /// <summary>
        /// Mapped as an attribute; its text is returned exactly as stored.
        /// </summary>
        [XmlAttribute()]
        public string IgnoreTimeout
        {
            get
            {
                return this.ignoreTimeoutField;
            }
            set
            {
                this.ignoreTimeoutField = value;
            }
        }

        [XmlAttribute()]
        public string NotifyEnabled
        {
            // Setting this to null makes NotifyEnabledBool true again.
            get { return notifyEnabled; }
            set { notifyEnabled = value; }
        }

        /// <summary>
        /// Read and written as a single attribute value, so any structure inside it must fit in one
        /// attribute string.
        /// </summary>
        [XmlAttribute()]
        public string NotificationSettings
        {
            get { return notificationSettings; }
            set { notificationSettings = value; }
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute("AlertDefinitions")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class AlertDefinitionOldList
    {

        /// <summary>
        /// XmlElement on the array puts each item directly under the AlertDefinitions root as an
        /// AlertDefinition element, with no extra wrapper around the list; a null array writes no
        /// children.
        /// </summary>
        private AlertDefinitionOld[] alertDefinitionField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("AlertDefinition")]
        public AlertDefinitionOld[] AlertDefinition
        {
            get
            {
                return this.alertDefinitionField;
            }
            set
            {
                this.alertDefinitionField = value;
            }
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute("AlertActions")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class AlertActionsList
    {
        #region Private Variables
        /// <summary>
        /// Mapped the same way: each AlertAction sits directly inside AlertActions, with no wrapper
        /// around the array.
        /// </summary>
        private AlertAction[] alertActionField;
        #endregion

        #region Public Members
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("AlertAction")]
        public AlertAction[] AlertAction
        {
            get
            {
                return this.alertActionField;
            }
            set
            {
                // A null array here writes an AlertActions element with no AlertAction children.
                this.alertActionField = value;
            }
        }
        #endregion
    }
    #endregion
}
