/*
 * Reports a login, an anonymous login or a logout for an account. It adds the client IP address to
 * the indication properties and makes it the only source property.
 */
using System;

namespace ValteMex.Orion.Core.Common.Indications
{
    public class UserLoginLogoutIndication : Indication
    {
        private readonly string IPAddress;

        public UserLoginLogoutIndication(IndicationType indicationType, string accountId, string ipAddress)
          : base(indicationType, accountId)
        {
            // Any type other than these three throws ArgumentException, so a constructed instance
            // always has one of them.
            switch (indicationType)
            {
                case Indications.IndicationType.AccountLoginSuccessful:
                case Indications.IndicationType.AccountLoginAnonymous:
                case Indications.IndicationType.AccountLogout:
                    this.IPAddress = ipAddress;
                    break;
                default:
                    throw new ArgumentException(string.Format("Invalid indication type {0}.", indicationType), "indicationType");
            }
        }

        public override ValteMex.InformationService.Contract2.PropertyBag GetIndicationProperties()
        {
            ValteMex.InformationService.Contract2.PropertyBag indicationProperties = base.GetIndicationProperties();
            // Appends to the base properties, so the IP address sits beside whatever the base
            // class supplies.
            indicationProperties.Add("IPAddress", this.IPAddress);
            return indicationProperties;
        }

        public override ValteMex.InformationService.Contract2.PropertyBag GetSourceInstanceProperties()
        {
            ValteMex.InformationService.Contract2.PropertyBag propertyBag = new ValteMex.InformationService.Contract2.PropertyBag();
            // Unlike the password-change indications, this source bag omits the account id.
            propertyBag.Add("IPAddress", this.IPAddress);
            return propertyBag;
        }
    }
}
