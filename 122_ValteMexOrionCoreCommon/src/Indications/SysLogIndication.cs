/*
 * Builds a syslog indication from one or two SysLogIndicationProperties snapshots. The
 * one-snapshot constructor leaves ChangedSysLogProperties null, so GetSourceInstanceProperties
 * reports every property. The two-snapshot constructor runs CheckProperties, and the source
 * properties then hold only the changed values, with their old values under PreviousProperties.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Orion.Core.Common.Indications
{
    public class SysLogIndication : Indication
    {
        public ValteMex.InformationService.Contract2.PropertyBag SysLogProperties { get; private set; }

        public ValteMex.InformationService.Contract2.PropertyBag OldSysLogProperties { get; private set; }

        public ValteMex.InformationService.Contract2.PropertyBag ChangedSysLogProperties { get; private set; }

        protected SysLogIndicationProperties Properties { get; set; }

        public SysLogIndication(IndicationType indicationType, SysLogIndicationProperties sysLogProperties)
          : base(indicationType)
        {
            if (sysLogProperties == null)
                throw new ArgumentNullException("sysLogProperties");
            // ChangedSysLogProperties stays null on this path, and that null is what
            // GetSourceInstanceProperties tests to decide on reporting the full bag.
            this.SysLogProperties = sysLogProperties.CreatePropertyBag();
        }

        public SysLogIndication(IndicationType indicationType, SysLogIndicationProperties oldSysLogProperties, SysLogIndicationProperties newSysLogProperties)
          : base(indicationType)
        {
            if (oldSysLogProperties == null)
                throw new ArgumentNullException("oldSysLogProperties");
            if (newSysLogProperties == null)
                throw new ArgumentNullException("newSysLogProperties");
            this.SysLogProperties = newSysLogProperties.CreatePropertyBag();
            this.OldSysLogProperties = oldSysLogProperties.CreatePropertyBag();
            // Must run after both bags are set, because CheckProperties reads them. It always
            // returns a bag, possibly empty, so this path never takes the full-report branch.
            this.ChangedSysLogProperties = this.CheckProperties();
        }

        private ValteMex.InformationService.Contract2.PropertyBag CheckProperties()
        {
            ValteMex.InformationService.Contract2.PropertyBag propertyBag = new ValteMex.InformationService.Contract2.PropertyBag();
            // Changes are computed only for ObjectModified; for any other type the result is an
            // empty bag.
            if (this.indicationType == Indications.IndicationType.ObjectModified && this.SysLogProperties != null)
            {
                foreach (KeyValuePair<string, object> sysLogProperty in this.SysLogProperties)
                {
                    // A key counts as changed when there is no old bag, the old bag lacks the key,
                    // exactly one side is null, or Equals reports a difference; two nulls count as
                    // unchanged. Example: an old Message of null and a new Message of "x" give
                    // Message="x".
                    bool flag = this.OldSysLogProperties == null;
                    if (!flag)
                    {
                        if (this.OldSysLogProperties.ContainsKey(sysLogProperty.Key))
                        {
                            object oldValue = this.OldSysLogProperties[sysLogProperty.Key];
                            if (sysLogProperty.Value == null)
                                flag = oldValue != null;
                            else
                                flag = oldValue == null || !sysLogProperty.Value.Equals(oldValue);
                        }
                        else
                            flag = true;
                    }
                    if (flag)
                        propertyBag.Add(sysLogProperty.Key, sysLogProperty.Value);
                }
            }
            return propertyBag;
        }

        public override ValteMex.InformationService.Contract2.PropertyBag GetSourceInstanceProperties()
        {
            ValteMex.InformationService.Contract2.PropertyBag sourceProperties = new ValteMex.InformationService.Contract2.PropertyBag();
            sourceProperties.Add("InstanceType", "Orion.SysLog");
            if (this.ChangedSysLogProperties == null)
            {
                foreach (KeyValuePair<string, object> sysLogProperty in this.SysLogProperties)
                    sourceProperties.Add(sysLogProperty.Key, sysLogProperty.Value);
                return sourceProperties;
            }
            ValteMex.InformationService.Contract2.PropertyBag previousProperties = new ValteMex.InformationService.Contract2.PropertyBag();
            foreach (KeyValuePair<string, object> changedSysLogProperty in this.ChangedSysLogProperties)
            {
                // Only InstanceType is present at this point, so this guard keeps a changed key of
                // that name from being added a second time.
                if (!sourceProperties.ContainsKey(changedSysLogProperty.Key))
                    sourceProperties.Add(changedSysLogProperty.Key, changedSysLogProperty.Value);
                // Each changed key gets its old value, or null when no old value exists. For the
                // example above, PreviousProperties is {Message=null}.
                if (this.OldSysLogProperties == null)
                    previousProperties.Add(changedSysLogProperty.Key, null);
                else
                    previousProperties.Add(changedSysLogProperty.Key, this.OldSysLogProperties.ContainsKey(changedSysLogProperty.Key) ? this.OldSysLogProperties[changedSysLogProperty.Key] : null);
            }
            sourceProperties.Add("PreviousProperties", previousProperties);
            return sourceProperties;
        }
    }
}
