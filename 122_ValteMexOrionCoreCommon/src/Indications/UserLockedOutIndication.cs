/*
 * Reports an account being locked out, carrying the locked account id, the lockout duration and
 * the number of login tries. The indication is raised under the system account id rather than a
 * caller-supplied one. Both the indication properties and the source properties carry the same
 * three values.
 */
using System;

namespace ValteMex.Orion.Core.Common.Indications
{
    public class UserLockedOutIndication : Indication
    {
        private readonly int LockOutDuration;
        private readonly short AccountLoginTries;
        private readonly string LockedAccountId;

        public UserLockedOutIndication(IndicationType indicationType, string lockedAccountId, int accountLockOutDuration, short accountLoginTries)
          : base(indicationType, IndicationConstants.SystemAccountId)
        {
            // Only AccountLockedOut is accepted; any other type throws ArgumentException naming
            // the indicationType parameter.
            if (indicationType != Indications.IndicationType.AccountLockedOut)
                throw new ArgumentException(string.Format("Invalid indication type {0}.", indicationType), "indicationType");
            this.LockedAccountId = lockedAccountId;
            this.LockOutDuration = accountLockOutDuration;
            this.AccountLoginTries = accountLoginTries;
        }

        public override ValteMex.InformationService.Contract2.PropertyBag GetIndicationProperties()
        {
            ValteMex.InformationService.Contract2.PropertyBag indicationProperties = base.GetIndicationProperties();
            indicationProperties.Add("LockOutDuration", this.LockOutDuration);
            // AccountLoginTries is a short, so the bag holds a boxed short rather than an int.
            indicationProperties.Add("AccountLoginTries", this.AccountLoginTries);
            indicationProperties.Add("LockedAccountId", this.LockedAccountId);
            return indicationProperties;
        }

        public override ValteMex.InformationService.Contract2.PropertyBag GetSourceInstanceProperties()
        {
            ValteMex.InformationService.Contract2.PropertyBag propertyBag = new ValteMex.InformationService.Contract2.PropertyBag();
            // Same three values as the indication properties, but in a fresh bag without the base
            // entries.
            propertyBag.Add("LockOutDuration", this.LockOutDuration);
            propertyBag.Add("AccountLoginTries", this.AccountLoginTries);
            propertyBag.Add("LockedAccountId", this.LockedAccountId);
            return propertyBag;
        }
    }
}
