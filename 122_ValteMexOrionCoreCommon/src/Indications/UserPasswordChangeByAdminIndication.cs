/*
 * Reports an administrator password change for an account, either successful or failed. The IP
 * address is added to the indication properties, and the account id and IP address make up the
 * source properties.
 */
using System;

namespace ValteMex.Orion.Core.Common.Indications
{
    public class UserPasswordChangeByAdminIndication : Indication
    {
        private readonly string _ipAddress;

        public UserPasswordChangeByAdminIndication(IndicationType indicationType, string accountId, string ipAddress)
          : base(indicationType, accountId)
        {
            // Only the failed and successful admin password-change types are accepted; any other
            // type throws ArgumentException.
            switch (indicationType)
            {
                case Indications.IndicationType.UserPasswordChangeByAdminFailed:
                case Indications.IndicationType.UserPasswordChangeByAdminSuccessful:
                    this._ipAddress = ipAddress;
                    break;
                default:
                    throw new ArgumentException(string.Format("Invalid indication type {0}.", indicationType), "indicationType");
            }
        }

        public override ValteMex.InformationService.Contract2.PropertyBag GetIndicationProperties()
        {
            ValteMex.InformationService.Contract2.PropertyBag indicationProperties = base.GetIndicationProperties();
            // Appends to the base indication properties rather than building a new bag.
            indicationProperties.Add("IPAddress", this._ipAddress);
            return indicationProperties;
        }

        public override ValteMex.InformationService.Contract2.PropertyBag GetSourceInstanceProperties()
        {
            ValteMex.InformationService.Contract2.PropertyBag propertyBag = new ValteMex.InformationService.Contract2.PropertyBag();
            // The account id here is the base class field, not a value stored by this class.
            propertyBag.Add("AccountID", this.accountId);
            propertyBag.Add("IPAddress", this._ipAddress);
            return propertyBag;
        }
    }
}
