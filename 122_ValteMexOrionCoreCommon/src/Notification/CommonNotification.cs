using System;
using System.Collections.Generic;
using ValteMex.Orion.Core.Common.Indications;
using ValteMex.Orion.PubSub;

namespace ValteMex.Orion.Core.Common.Notification
{
    /// <summary>
    /// Common notification data object
    /// </summary>
    public class CommonNotification : INotification
    {
        /// <summary>
        /// Stays null unless one of the dictionary constructors sets it.
        /// </summary>
        private readonly IDictionary<string, object> _sourceInstanceProperties;
        /// <summary>
        /// AccountId of account that executed the action that invoked the notification.
        /// </summary>
        private readonly string _accountId;

        /// <summary>
        /// Creates notification based on the current context - AccountContext.GetAccountID()
        /// </summary>
        /// <param name="indicationType"></param>
        public CommonNotification(string indicationType) : this(indicationType, AccountContext.GetAccountID())
        {
        }
        
        /// <summary>
        /// Constructor
        /// </summary>
        /// <exception cref="ArgumentException">indicationType must be provided and can not be empty</exception>
        /// <exception cref="ArgumentNullException">accountId</exception>
        protected CommonNotification(string indicationType, string accountId)
        {
            // The type is checked before the account, so an empty type is reported first when both
            // are invalid.
            if (string.IsNullOrEmpty(indicationType))
            {
                throw new ArgumentException("indicationType must be provided and can not be empty.");
            }
            IndicationType = indicationType;

            if (string.IsNullOrEmpty(accountId))
            {
                // An empty string also raises ArgumentNullException here, not only null.
                throw new ArgumentNullException("accountId");
            }
            _accountId = accountId;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="indicationType"></param>
        /// <param name="sourceInstanceProperties">Source instance properties</param>
        /// <exception cref="ArgumentException">indicationType must be provided and can not be empty</exception>
        /// <exception cref="ArgumentNullException">sourceInstanceProperties</exception>
        public CommonNotification(string indicationType, IDictionary<string, object> sourceInstanceProperties) : this(indicationType)
        {
            if (sourceInstanceProperties == null)
            {
                throw new ArgumentNullException("sourceInstanceProperties");
            }
            _sourceInstanceProperties = sourceInstanceProperties;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="indicationType"></param>
        /// <param name="accountId"></param>
        /// <param name="sourceInstanceProperties">Source instance properties</param>
        /// <exception cref="ArgumentException">indicationType must be provided and can not be empty</exception>
        /// <exception cref="ArgumentNullException">accountId</exception>
        /// <exception cref="ArgumentNullException">sourceInstanceProperties</exception>
        public CommonNotification(string indicationType, string accountId, IDictionary<string, object> sourceInstanceProperties) : this(indicationType, accountId)
        {
            if (sourceInstanceProperties == null)
            {
                throw new ArgumentNullException("sourceInstanceProperties");
            }
            _sourceInstanceProperties = sourceInstanceProperties;
        }

        /// <summary>
        /// Dictionary of key value pairs that contains properties of the change.
        /// </summary>
        protected virtual IDictionary<string, object> GetIndicationProperties()
        {
            var result = IndicationHelper.GetIndicationProperties();
            
            // The constructors reject an empty account id, so this check is always true on this
            // path.
            if (!string.IsNullOrEmpty(_accountId))
            {
                result[IndicationConstants.AccountId] = _accountId;
            }
            return result;
        }

        /// <summary>
        /// Dictionary of key value pairs that represents entity that was changed.
        /// </summary>
        protected virtual IDictionary<string, object> GetSourceInstanceProperties()
        {
            // Returns the caller's dictionary itself, so the overrides in subclasses write into
            // it; without one, each call builds a new empty dictionary.
            return _sourceInstanceProperties ?? new Dictionary<string, object>();
        }

        /// <summary>
        /// This holds the notification’s type. It will be the local system name
        /// </summary>
        public string IndicationType { get; }

        /// <summary>
        /// This holds the notification’s indication properties
        /// </summary>
        public IDictionary<string, object> IndicationProperties => GetIndicationProperties();
        /// <summary>
        /// This holds the notification’s source instance properties
        /// </summary>
        public IDictionary<string, object> SourceInstanceProperties => GetSourceInstanceProperties();
    }
}
