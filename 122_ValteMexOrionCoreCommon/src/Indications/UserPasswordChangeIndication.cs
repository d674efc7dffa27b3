/*
 * Reports a password change, either successful or failed, carrying the IP address and a reset
 * account id. Both values are appended to the indication properties. The source properties also
 * add the account id.
 */
using System;

namespace ValteMex.Orion.Core.Common.Indications
{
    public class UserPasswordChangeIndication : Indication
    {
        private readonly string _resetAccountId;
        private readonly string _ipAddress;

        public UserPasswordChangeIndication(IndicationType indicationType, string accountId, string resetAccountId, string ipAddress)
          : base(indicationType, accountId)
        {
            // Only PasswordChangeFailed and PasswordChangeSuccessful are accepted; other types
            // throw ArgumentException before either field is set.
            switch (indicationType)
            {
                case Indications.IndicationType.PasswordChangeFailed:
                case Indications.IndicationType.PasswordChangeSuccessful:
                    this._ipAddress = ipAddress;
                    this._resetAccountId = resetAccountId;
                    break;
                default:
                    throw new ArgumentException(string.Format("Invalid indication type {0}.", indicationType), "indicationType");
            }
        }

        public override ValteMex.InformationService.Contract2.PropertyBag GetIndicationProperties()
        {
            ValteMex.InformationService.Contract2.PropertyBag indicationProperties = base.GetIndicationProperties();
            indicationProperties.Add("IPAddress", this._ipAddress);
            // Appended after the base properties, next to the IP address.
            indicationProperties.Add("ResetAccountId", this._resetAccountId);
            return indicationProperties;
        }

        public override ValteMex.InformationService.Contract2.PropertyBag GetSourceInstanceProperties()
        {
            ValteMex.InformationService.Contract2.PropertyBag propertyBag = new ValteMex.InformationService.Contract2.PropertyBag();
            // The source bag holds the account id, the IP address and the reset account id; the
            // account id comes from the base class field.
            propertyBag.Add("AccountID", this.accountId);
            propertyBag.Add("IPAddress", this._ipAddress);
            propertyBag.Add("ResetAccountId", this._resetAccountId);
            return propertyBag;
        }
    }
}
