/*
 * Reports that an account was unlocked, carrying the unlocked account's id both in the indication
 * properties and as the only source property.
 */
using System;

namespace ValteMex.Orion.Core.Common.Indications
{
    public class UserUnlockedIndication : Indication
    {
        private readonly string UnlockedAccountId;

        public UserUnlockedIndication(IndicationType indicationType, string accountId, string unlockedAccountId)
          : base(indicationType, accountId)
        {
            // Only AccountUnlocked is accepted; any other type throws ArgumentException.
            if (indicationType != Indications.IndicationType.AccountUnlocked)
                throw new ArgumentException(string.Format("Invalid indication type {0}.", indicationType), "indicationType");
            // Stored separately from the accountId given to the base constructor; nothing here
            // requires the two to match.
            this.UnlockedAccountId = unlockedAccountId;
        }

        public override ValteMex.InformationService.Contract2.PropertyBag GetIndicationProperties()
        {
            ValteMex.InformationService.Contract2.PropertyBag indicationProperties = base.GetIndicationProperties();
            indicationProperties.Add("UnlockedAccountId", this.UnlockedAccountId);
            return indicationProperties;
        }

        public override ValteMex.InformationService.Contract2.PropertyBag GetSourceInstanceProperties()
        {
            ValteMex.InformationService.Contract2.PropertyBag propertyBag = new ValteMex.InformationService.Contract2.PropertyBag();
            propertyBag.Add("UnlockedAccountId", this.UnlockedAccountId);
            return propertyBag;
        }
    }
}
