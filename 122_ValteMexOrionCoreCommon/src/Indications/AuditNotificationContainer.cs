/*
 * Wraps an indication's type together with its indication and source-instance property bags, and
 * fixes an account id when the object is constructed. The id comes from the user context captured
 * by AuditMessageInspector, otherwise "SYSTEM". While it is still "SYSTEM", an AccountId entry in
 * the indication properties replaces it. Typed getters read either bag and cast the stored object
 * to the requested type.
 */
using System;
using System.Collections.Generic;
using System.Security;
using ValteMex.Logging;
using ValteMex.InformationService.Contract2;
using ValteMex.Orion.Core.Common.Proxy.Audit;

namespace ValteMex.Orion.Core.Common.Indications
{
    /// <summary>
    /// Container is an internal representation of Indication
    /// This is used for sending notifications.
    /// It allows to get information context user prior to serialization by AuditMessageInspector
    /// </summary>
    public class AuditNotificationContainer
    {
        #region members

        private readonly string indication_type;
        private readonly PropertyBag indication_properties;
        private readonly PropertyBag source_instance_properties;
        private readonly string accountId;

        #endregion

        #region construction

        public AuditNotificationContainer(string indicationType, PropertyBag indicationProperies, PropertyBag sourceInstanceProperties)
        {
            indication_type = indicationType;
            indication_properties = indicationProperies;
            source_instance_properties = sourceInstanceProperties;

            // The static user context is read only here. Later changes to it do not affect an
            // existing container.
            if (!String.IsNullOrEmpty(AuditMessageInspector.UserContext))
            {
                accountId = AuditMessageInspector.UserContext;
            }
            else
                accountId = "SYSTEM";

            object value;
            // This condition also holds when the user context itself was literally "SYSTEM", so
            // the indication's own AccountId can override that value too.
            if (String.CompareOrdinal(accountId, "SYSTEM") == 0
                && indication_properties != null && indication_properties.TryGetValue(IndicationConstants.AccountId, out value))
            {
                // The "as" conversion gives null for a non-string value, so AccountId can end up
                // null.
                accountId = value as string;
            }
        }
        #endregion

        #region properties
        public string IndicationType
        {
            get { return indication_type; }
        }

        public string AccountId
        {
            get { return accountId; }
        }

        public PropertyBag IndicationProperties
        {
            get { return indication_properties; }
        }

        public PropertyBag SourceInstanceProperties
        {
            get { return source_instance_properties; }
        }
        #endregion

        #region public methods

        /// <summary>
        /// Throws KeyNotFoundException when the bag is null or the key is absent. The cast throws
        /// InvalidCastException on a type mismatch, and NullReferenceException when T is a value
        /// type and the stored value is null.
        /// </summary>
        public T GetIndicationPropertyValue<T>(string key)
        {
            object value;
            if (indication_properties != null && indication_properties.TryGetValue(key, out value))
            {
                return (T)value;
            }
            throw new System.Collections.Generic.KeyNotFoundException(String.Format("Unable to get key '{0}' in IndicationProperties of {1}.", key, indication_type));
        }

        public T GetSourceInstancePropertyValue<T>(string key)
        {
            object value;
            if (source_instance_properties != null && source_instance_properties.TryGetValue(key, out value))
            {
                return (T)value;
            }
            throw new System.Collections.Generic.KeyNotFoundException(String.Format("Unable to get key '{0}' in SourceInstanceProperties of {1}.", key, indication_type));
        }

        /// <summary>
        /// Returns false with default(T) only when the bag or key is missing. A stored value of the
        /// wrong type still throws from the cast instead of returning false.
        /// </summary>
        public bool TryGetIndicationPropertyValue<T>(string key, out T obj)
        {
            object value;
            if (indication_properties != null && indication_properties.TryGetValue(key, out value))
            {
                obj = (T)value;
                return true;
            }

            obj = default(T);
            return false;
        }

        public bool TryGetSourceInstancePropertyValue<T>(string key, out T obj)
        {
            object value;
            if (source_instance_properties != null && source_instance_properties.TryGetValue(key, out value))
            {
                obj = (T)value;
                return true;
            }

            obj = default(T);
            return false;
        }
        #endregion
    }
}
