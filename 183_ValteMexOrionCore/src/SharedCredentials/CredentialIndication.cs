/*
 * Builds an indication describing a credential that was created, deleted or updated, from stored
 * credential entities. Each constructor first checks the indication type against the three
 * supported kinds, then keeps the current entity and, for updates, the previous one.
 * GetSourceInstanceProperties returns a property bag with the instance type, ID, name, type and
 * owner of the current entity. When a previous entity is held, it adds a nested bag listing only
 * the non-encrypted values that changed, each with its old value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Orion.Core.Common.Indications;
using ValteMex.Orion.Core.SharedCredentials.Linq;

namespace ValteMex.Orion.Core.SharedCredentials
{
    public class CredentialIndication : Indication
    {
        private readonly CredentialEntity _credential;
        /// <summary>
        /// Stays null after the two-argument constructor; whether it is set alone decides if
        /// PreviousProperties is emitted.
        /// </summary>
        private readonly CredentialEntity _previousCredential;

        /// <summary>
        /// Prepares indication for all IndicationType except Update type
        /// </summary>
        internal CredentialIndication(IndicationType indicationType, CredentialEntity credential)
            : base(indicationType)
        {
            // The type check runs before the null check, so an unsupported type throws
            // NotSupportedException even when credential is null.
            CheckSupportedIndicationTypes(indicationType);
            _credential = credential ?? throw new ArgumentNullException(nameof(credential));
        }

        /// <summary>
        /// Prepares indication for Update type
        /// </summary>
        internal CredentialIndication(IndicationType indicationType, CredentialEntity credential, CredentialEntity previousCredential)
            : base(indicationType)
        {
            CheckSupportedIndicationTypes(indicationType);
            _credential = credential ?? throw new ArgumentNullException(nameof(credential));
            // Both entities are required here, so an indication built this way always carries a
            // PreviousProperties entry.
            _previousCredential = previousCredential ?? throw new ArgumentNullException(nameof(previousCredential));
        }

        private static void CheckSupportedIndicationTypes(IndicationType indicationType)
        {
            switch (indicationType)
            {
                case IndicationType.Create:
                case IndicationType.Delete:
                case IndicationType.Update:
                    break;
                default:
                    throw new NotSupportedException("Indication type is not supported");
            }
        }

        public override InformationService.Contract2.PropertyBag GetSourceInstanceProperties()
        {
            var properties = new InformationService.Contract2.PropertyBag
            {
                {"InstanceType", "Orion.Credential"},
                {"ID", _credential.ID}
            };

            if (_credential != null)
            {
                properties["Name"] = _credential.Name;
                properties["CredentialType"] = _credential.CredentialType;
                properties["CredentialOwner"] = _credential.CredentialOwner;
            }

            if (_previousCredential != null)
            {
                var previousProperties = GetPreviousProperties();
                properties.Add("PreviousProperties", previousProperties);
            }

             return properties;
        }

        private InformationService.Contract2.PropertyBag GetPreviousProperties()
        {
            // The inner join on key keeps only keys present in both entities, the Where keeps
            // those whose values differ (static Equals also handles nulls), and the dictionary
            // maps each remaining key to its old value. Example: Name "a" before and "b" after,
            // with Description unchanged, gives {Name: "a"}.
            var previousProperties = GetNotEncryptedProperties(_previousCredential).Join(
                GetNotEncryptedProperties(_credential), kvp => kvp.Key, kvp => kvp.Key,
                (orig, upd) =>
                    new {
                        orig.Key, 
                        OriginalValue = orig.Value,
                        Value = upd.Value
                    })
                .Where(values => !Equals(values.OriginalValue, values.Value))
                .ToDictionary(values => values.Key, values => values.OriginalValue);

            return new InformationService.Contract2.PropertyBag(previousProperties);
        }

        /// <summary>
        /// Encrypted credential properties are filtered out, so their values never reach the
        /// previous-values bag; the fixed fields here use the key Owner rather than
        /// CredentialOwner.
        /// </summary>
        private static IEnumerable<KeyValuePair<string, object>> GetNotEncryptedProperties(CredentialEntity credential)
        {
            // The sequence is lazy and is produced only when the join enumerates it.
            yield return new KeyValuePair<string, object>("ID", credential.ID);
            yield return new KeyValuePair<string, object>("Name", credential.Name);
            yield return new KeyValuePair<string, object>("Description", credential.Description);
            yield return new KeyValuePair<string, object>("CredentialType", credential.CredentialType);
            yield return new KeyValuePair<string, object>("Owner", credential.CredentialOwner);
            
            foreach (var property in credential.Properties.Where(p => !p.Encrypted))
            {
                yield return new KeyValuePair<string, object>(property.Name, property.Value);
            }
        }
    }
}
