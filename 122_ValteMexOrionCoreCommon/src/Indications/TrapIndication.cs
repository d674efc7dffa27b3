/*
 * Builds a trap indication from one or two TrapIndicationProperties snapshots. The one-snapshot
 * constructor leaves ChangedTrapProperties null, so GetSourceInstanceProperties reports every trap
 * property. The two-snapshot constructor runs CheckProperties, and the source properties then hold
 * only the changed values, with their old values under PreviousProperties.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Orion.Core.Common.Indications
{
    public class TrapIndication : Indication
    {
        public ValteMex.InformationService.Contract2.PropertyBag TrapProperties { get; private set; }

        public ValteMex.InformationService.Contract2.PropertyBag OldTrapProperties { get; private set; }

        public ValteMex.InformationService.Contract2.PropertyBag ChangedTrapProperties { get; private set; }

        protected TrapIndicationProperties Properties { get; set; }

        public TrapIndication(IndicationType indicationType, TrapIndicationProperties trapProperties)
          : base(indicationType)
        {
            if (trapProperties == null)
                throw new ArgumentNullException("trapProperties");
            // ChangedTrapProperties stays null here, which sends GetSourceInstanceProperties down
            // the branch that copies the whole bag.
            this.TrapProperties = trapProperties.CreatePropertyBag();
        }

        public TrapIndication(IndicationType indicationType, TrapIndicationProperties oldTrapProperties, TrapIndicationProperties newTrapProperties)
          : base(indicationType)
        {
            if (oldTrapProperties == null)
                throw new ArgumentNullException("oldTrapProperties");
            if (newTrapProperties == null)
                throw new ArgumentNullException("newTrapProperties");
            this.TrapProperties = newTrapProperties.CreatePropertyBag();
            this.OldTrapProperties = oldTrapProperties.CreatePropertyBag();
            // Must follow both assignments, because CheckProperties reads both bags. It always
            // returns a bag, possibly empty, so this path never reports the full property set.
            this.ChangedTrapProperties = this.CheckProperties();
        }

        private ValteMex.InformationService.Contract2.PropertyBag CheckProperties()
        {
            ValteMex.InformationService.Contract2.PropertyBag propertyBag = new ValteMex.InformationService.Contract2.PropertyBag();
            // Only ObjectModified produces changes; every other indication type yields an empty
            // bag.
            if (this.indicationType == Indications.IndicationType.ObjectModified && this.TrapProperties != null)
            {
                foreach (KeyValuePair<string, object> trapProperty in this.TrapProperties)
                {
                    // A key is changed when there is no old bag, the old bag lacks the key,
                    // exactly one side is null, or Equals finds a difference; two nulls are
                    // unchanged. Example: old Acknowledged=false, Tag="a" and new
                    // Acknowledged=true, Tag="a" give {Acknowledged=true}.
                    bool flag = this.OldTrapProperties == null;
                    if (!flag)
                    {
                        if (this.OldTrapProperties.ContainsKey(trapProperty.Key))
                        {
                            object oldValue = this.OldTrapProperties[trapProperty.Key];
                            if (trapProperty.Value == null)
                                flag = oldValue != null;
                            else
                                flag = oldValue == null || !trapProperty.Value.Equals(oldValue);
                        }
                        else
                            flag = true;
                    }
                    if (flag)
                        propertyBag.Add(trapProperty.Key, trapProperty.Value);
                }
            }
            return propertyBag;
        }

        public override ValteMex.InformationService.Contract2.PropertyBag GetSourceInstanceProperties()
        {
            ValteMex.InformationService.Contract2.PropertyBag sourceProperties = new ValteMex.InformationService.Contract2.PropertyBag();
            sourceProperties.Add("InstanceType", "Orion.Traps");
            if (this.ChangedTrapProperties == null)
            {
                foreach (KeyValuePair<string, object> trapProperty in this.TrapProperties)
                    sourceProperties.Add(trapProperty.Key, trapProperty.Value);
                return sourceProperties;
            }
            ValteMex.InformationService.Contract2.PropertyBag previousProperties = new ValteMex.InformationService.Contract2.PropertyBag();
            foreach (KeyValuePair<string, object> changedTrapProperty in this.ChangedTrapProperties)
            {
                // The bag holds only InstanceType so far, so this skips a changed key with that
                // name instead of adding it twice.
                if (!sourceProperties.ContainsKey(changedTrapProperty.Key))
                    sourceProperties.Add(changedTrapProperty.Key, changedTrapProperty.Value);
                // Pairs each changed key with its old value, or null when there is none. For the
                // example above, the result is {InstanceType="Orion.Traps", Acknowledged=true,
                // PreviousProperties={Acknowledged=false}}.
                if (this.OldTrapProperties == null)
                    previousProperties.Add(changedTrapProperty.Key, null);
                else
                    previousProperties.Add(changedTrapProperty.Key, this.OldTrapProperties.ContainsKey(changedTrapProperty.Key) ? this.OldTrapProperties[changedTrapProperty.Key] : null);
            }
            sourceProperties.Add("PreviousProperties", previousProperties);
            return sourceProperties;
        }
    }
}
