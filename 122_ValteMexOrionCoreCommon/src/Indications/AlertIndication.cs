/*
 * Alert indications whose source-instance properties come from an AlertIndicationProperties
 * object. AlertIndication keeps that object and asks it for a bag when its source properties are
 * requested. The triggered, reset and updated subclasses only fix the indication type, and their
 * one-argument constructors default the account to the system account. Each properties subclass
 * calls the base CreatePropertyBag and appends its own keys; the update variant uses a flags enum
 * to choose which groups of keys are added.
 */
using System;
using System.Collections.Generic;
using ValteMex.InformationService.Contract2;

namespace ValteMex.Orion.Core.Common.Indications
{
    public class AlertIndication : Indication
    {
        protected AlertIndicationProperties Properties { get; set; }

        /// <summary>
        /// Runs before the first AlertIndication or subclass instance is created, so the counter
        /// hook is registered before any alert indication exists.
        /// </summary>
        static AlertIndication()
        {
            AlertIndicationHelper.RegisterAlertIndicationHooks();
        }

        public AlertIndication(IndicationType indicationType, string accountId,
            AlertIndicationProperties properties)
            : base(indicationType, accountId)
        {
            // Null properties are rejected because GetSourceInstanceProperties dereferences them
            // later.
            if (properties == null)
                throw new ArgumentNullException("properties");

            this.Properties = properties;
        }

        public override PropertyBag GetSourceInstanceProperties()
        {
            // CreatePropertyBag is virtual, so a subclass properties object such as
            // AlertResetIndicationProperties adds its own keys here.
            return this.Properties.CreatePropertyBag();
        }

    }

    public class AlertTriggeredIndication : AlertIndication
    {
        public AlertTriggeredIndication(AlertIndicationProperties properties)
            : this(IndicationConstants.SystemAccountId, properties)
        {
        }

        public AlertTriggeredIndication(string accountId, AlertIndicationProperties properties)
            : base(Indications.IndicationType.OrionAlertTriggered, accountId, properties)
        {
        }
    }

    public class AlertResetIndication : AlertIndication
    {
        public AlertResetIndication(AlertResetIndicationProperties properties)
            : this(IndicationConstants.SystemAccountId, properties)
        {
        }

        /// <summary>
        /// Takes only reset properties, unlike AlertTriggeredIndication, which accepts any alert
        /// properties.
        /// </summary>
        public AlertResetIndication(string accountId, AlertResetIndicationProperties properties)
            : base(Indications.IndicationType.OrionAlertReset, accountId, properties)
        {
        }
    }

    public class AlertResetIndicationProperties : AlertIndicationProperties
    {
        #region public properties
                
        public DateTime ResetTime { get; set; }

        public IEnumerable<string> ObjectUris { get; set; }

        #endregion

        #region overrides

        public override PropertyBag CreatePropertyBag()
        {
            var result = base.CreatePropertyBag();

            result.Add("ResetTime", this.ResetTime);
            result.Add("ObjectUris", this.ObjectUris);

            return result;
        }

        #endregion
    }

    public class AlertUpdatedIndication : AlertIndication
    {
        public AlertUpdatedIndication(AlertUpdatedIndicationProperties properties)
            : this(IndicationConstants.SystemAccountId, properties)
        {
        }

        public AlertUpdatedIndication(string accountId, AlertUpdatedIndicationProperties properties)
            : base(Indications.IndicationType.OrionAlertUpdate, accountId, properties)
        {
        }
    }

    public class AlertUpdatedIndicationProperties : AlertIndicationProperties
    {
        #region public properties

        public long AlertActiveId { get; set; }

        public AlertUpdatedIndicationType Type { get; set; }

        public bool Acknowledged { get; set; }

        public string AcknowledgedBy { get; set; }

        public string AcknowledgedMethod { get; set; }

        public string Notes { get; set; }

        #endregion

        #region overrides

        public override PropertyBag CreatePropertyBag()
        {
            var result = base.CreatePropertyBag();

            // AlertActiveId is always sent; the other fields depend on which bits of Type are set.
            result.Add("AlertActiveId", this.AlertActiveId);

            // Example: Type = Acknowledged | NoteChanged (value 3) adds the three acknowledgement
            // keys and Notes. Type = None adds neither group, leaving only the base keys and
            // AlertActiveId.
            if ((this.Type & AlertUpdatedIndicationType.Acknowledged) != 0)
            {
                result.Add("Acknowledged", this.Acknowledged);
                result.Add("AcknowledgedBy", this.AcknowledgedBy);
                result.Add("AcknowledgedMethod", this.AcknowledgedMethod);
            }

            if ((this.Type & AlertUpdatedIndicationType.NoteChanged) != 0)
            {
                result.Add("Notes", this.Notes);
            }

            return result;
        }

        #endregion
    }

    /// <summary>
    /// Bit flags, so values combine: 1 and 2 use separate bits, and None means no update group is
    /// included.
    /// </summary>
    [Flags]
    public enum AlertUpdatedIndicationType
    {
        None = 0,
        Acknowledged = 1,
        NoteChanged = 2
    }
}
