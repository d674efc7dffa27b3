using System;
using System.Collections.Generic;
using ValteMex.Orion.Core.Common.Indications;

namespace ValteMex.Orion.Core.Common.Notification
{
    /// <summary>
    /// Common notification data object
    /// </summary>
    public class AccountNotification : CommonNotification
    {
        private readonly string _subjectAccountId;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="indicationType">Indication type</param>
        /// <param name="subjectAccountId">Account that executed the action that invoked the notification</param>
        /// <exception cref="ArgumentException">Illegal value of indicationType argument</exception>
        /// <exception cref="ArgumentException">indicationType must be provided and can not be empty</exception>
        /// <exception cref="ArgumentNullException">accountId</exception>
        public AccountNotification(string indicationType, string subjectAccountId): base(indicationType)
        {
            // Only the AccountAdded and AccountDeleted types are accepted; the base constructor
            // has already rejected a null or empty type.
            if (indicationType != IndicationHelper.GetIndicationType(Indications.IndicationType.AccountAdded) &&
                indicationType != IndicationHelper.GetIndicationType(Indications.IndicationType.AccountDeleted))
            {
                throw new ArgumentException("Illegal value of indicationType argument.");
            }
            // This goes on top of the base account id, which comes from AccountContext, so two
            // accounts can travel with the same notification.
            _subjectAccountId = subjectAccountId;
        }

        protected override IDictionary<string, object> GetIndicationProperties()
        {
            var result = base.GetIndicationProperties();
            // Added after the base properties, so a base entry with this key would be overwritten.
            result["SubjectAccountId"] = _subjectAccountId;
            return result;
        }

        protected override IDictionary<string, object> GetSourceInstanceProperties()
        {
            var result = base.GetSourceInstanceProperties();
            result["InstanceType"] = "Orion.Accounts";
            return result;
        }
    }
}
