/*
 * Builds the property bags that describe an alert configuration event. The first constructor
 * carries only an ID and name. The second flattens the new and old alerts into bags through
 * GetAlertProperties and then, for Updated indications, compares them in CheckProperties, so both
 * bags must be set before that comparison runs. GetSourceInstanceProperties joins the fixed
 * identity keys with the changed values and a nested PreviousProperties bag that holds the old
 * value of each changed key.
 */
using System;
using System.Collections.Generic;
using ValteMex.InformationService.Contract2;
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.Common.DALs;
using ValteMex.Orion.Core.Models.Alerting;

namespace ValteMex.Orion.Core.Common.Indications
{
    internal class OrionAlertIndication : Indication
    {
        /// <summary>
        /// Stamped into every source-instance bag under this key, with IndicationSourceValue as its
        /// value.
        /// </summary>
        public static readonly string IndicationSourceKey = "IndicationSource";
        public static readonly string IndicationSourceValue = "OrionAlertIndication";

        private int _alertID;
        private string _alertName;

        /// <summary>
        /// All three bags stay null when the ID-and-name constructor is used; the other constructor
        /// sets all three.
        /// </summary>
        public PropertyBag AlertProperties { get; private set; }

        public PropertyBag OldAlertProperties { get; private set; }

        public PropertyBag ChangedProperties { get; private set; }

        public OrionAlertIndication(IndicationType indicationType, int alertID, string alertName)
            : base(indicationType)
        {
            _alertID = alertID;
            _alertName = alertName;
        }

        public OrionAlertIndication(IndicationType indicationType, OrionAlertBase newAlert, OrionAlertBase oldAlert)
            : base(indicationType)
        {
            // A null AlertID becomes 0.
            _alertID = newAlert.AlertID.GetValueOrDefault();
            _alertName = newAlert.Name;
            AlertProperties = GetAlertProperties(newAlert);
            // oldAlert is read member by member, so it must be non-null here.
            OldAlertProperties = GetAlertProperties(oldAlert);
            // Runs last because it reads AlertProperties, OldAlertProperties and the indication
            // type.
            ChangedProperties = CheckProperties();
        }

        /// <summary>
        /// Returns an empty bag for any type other than Updated. Otherwise a key of the new bag
        /// counts as changed when the old bag is null, lacks the key, or holds a value that differs
        /// by Equals. Keys present only in the old bag are not reported. Example: new Enabled true
        /// and old Enabled false, with Name equal in both, gives {Enabled: true}.
        /// </summary>
        private PropertyBag CheckProperties()
        {
            PropertyBag result = new PropertyBag();

            if (indicationType == Indications.IndicationType.Updated && AlertProperties != null)
            {
                foreach (var property in AlertProperties)
                {
                    if (OldAlertProperties == null
                        || !OldAlertProperties.ContainsKey(property.Key)
                        || (property.Value == null && OldAlertProperties[property.Key] != null)
                        || (property.Value != null && !property.Value.Equals(OldAlertProperties[property.Key])))
                    {
                        result.Add(property.Key, property.Value);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Notification settings, reset and trigger conditions and their actions are added only
        /// when non-null, the conditions and actions through the XML helpers, so the two bags being
        /// compared may differ in keys.
        /// </summary>
        private PropertyBag GetAlertProperties(OrionAlertBase alert)
        {
            PropertyBag result = new PropertyBag();

            result.Add("AlertID", alert.AlertID);
            result.Add("Description", alert.Description);
            result.Add("Enabled", alert.Enabled);
            result.Add("Frequency", alert.Frequency);
            result.Add("Name", alert.Name);

            if (alert.NotificationSetting != null)
            {
                result.Add("NotificationSetting", alert.NotificationSetting.Settings);
            }

            result.Add("ObjectType", alert.ObjectType);

            if (alert.Reset != null)
            {
                result.Add("Reset", AlertConditionShelve.ToXmlStringEnumerable(alert.Reset));
            }

            if (alert.ResetActions != null)
            {
                result.Add("ResetActions", SerializationHelper.ToXmlString(alert.ResetActions));
            }

            if (alert.Trigger != null)
            {
                result.Add("Trigger", AlertConditionShelve.ToXmlStringEnumerable(alert.Trigger));
            }

            if (alert.TriggerActions != null)
            {
                result.Add("TriggerActions", SerializationHelper.ToXmlString(alert.TriggerActions));
            }

            result.Add("Severity", alert.Severity);
            result.Add("AlertMessage", alert.AlertMessage);
            result.Add("Category", alert.Category);

            return result;
        }

        /// <summary>
        /// The four identity keys are always present, and only they are returned when
        /// ChangedProperties is null. Otherwise each changed key is added unless it is already an
        /// identity key, and its old value, or null when the old bag lacks it, goes into
        /// PreviousProperties. After a rename from A to B, Name stays the stored new name and
        /// PreviousProperties holds Name A.
        /// </summary>
        public override PropertyBag GetSourceInstanceProperties()
        {
            PropertyBag basicProperties = new PropertyBag();

            basicProperties.Add("InstanceType", "Orion.AlertConfigurations");
            basicProperties.Add("AlertID", _alertID);
            basicProperties.Add("Name", _alertName);
            basicProperties.Add(IndicationSourceKey, IndicationSourceValue);

            if (ChangedProperties == null)
            {
                return basicProperties;
            }

            PropertyBag previousProperties = new PropertyBag();

            // set the real change
            foreach (var property in ChangedProperties)
            {
                // add basic alert properties to properties
                if (!basicProperties.ContainsKey(property.Key))
                {
                    basicProperties.Add(property.Key, property.Value);
                }

                // get prevoiuse properties
                if (OldAlertProperties == null)
                {
                    previousProperties.Add(property.Key, null);
                }
                else
                {
                    previousProperties.Add(property.Key, OldAlertProperties.ContainsKey(property.Key) ? OldAlertProperties[property.Key] : null);
                }
            }

            // Whenever the full constructor was used this is added, as an empty bag if nothing
            // changed.
            basicProperties.Add("PreviousProperties", previousProperties);

            return basicProperties;
        }
    }
}
