/*
 * Builds the indication payload for a credential event. The payload holds the credential's ID,
 * name, type and owner. When a previous version is supplied, it also holds a nested bag of the
 * values that changed. Values of encrypted properties are decrypted only to detect a change. The
 * bag then shows the mask string in their place, so they are never exposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.InformationService.Contract2;
using ValteMex.Orion.Core.Common.Indications;
using ValteMex.Orion.Core.SharedCredentials.Linq;
using ValteMex.Orion.Security;

namespace ValteMex.Orion.Core.SharedCredentials
{
    public class CredentialIndication : Indication
    {

        private readonly CredentialEntity _credential;
        private readonly CredentialEntity _previousCredential;
        private readonly ICryptoHelper _cryptoHelper;

        /// <summary>
        /// Mask placed in the payload instead of any decrypted previous value.
        /// </summary>
        private const string EncryptedValue = "*****";

        internal CredentialIndication(IndicationType indicationType, CredentialEntity credential)
            : base(indicationType)
        {
            CheckSupportedIndicationTypes(indicationType);

            _credential = credential ?? throw new ArgumentNullException("credential");
        }

        /// <summary>
        /// The cast to uint lets one comparison accept only 0, 1 and 2. A negative value becomes a
        /// large unsigned number and is rejected as well.
        /// </summary>
        private static void CheckSupportedIndicationTypes(IndicationType indicationType)
        {
            if ((uint)indicationType > 2u)
                throw new NotSupportedException("Indication type is not supported");
        }

        internal CredentialIndication(IndicationType indicationType, CredentialEntity credential, CredentialEntity previousCredential)
            : base(indicationType)
        {
            CheckSupportedIndicationTypes(indicationType);

            _credential = credential ?? throw new ArgumentNullException("credential");
            _previousCredential = previousCredential ?? throw new ArgumentNullException("previousCredential");
        }

        /// <summary>
        /// Only this constructor supplies a crypto helper. Without one, GetProperties skips
        /// encrypted properties, so changes to them never appear.
        /// </summary>
        internal CredentialIndication(IndicationType indicationType, CredentialEntity credential,
            CredentialEntity previousCredential, ICryptoHelper cryptoHelper) :
            this(indicationType, credential, previousCredential)

        {
            _cryptoHelper = cryptoHelper ?? throw new ArgumentNullException("cryptoHelper");
        }


        /// <summary>
        /// The constructors ensure _credential is not null. After the fixed fields are added, each
        /// changed previous key whose old value is not the mask is looked up by name in the current
        /// Properties. On a match, the top-level entry is set to the current value. For example,
        /// Community changing from "public" to "private" gives PreviousProperties {Community:
        /// "public"} and a top-level Community of "private".
        /// </summary>
        public override PropertyBag GetSourceInstanceProperties()
        {
            PropertyBag baseSourceProps = new PropertyBag();

            baseSourceProps.Add("InstanceType", "Orion.Credential");

            baseSourceProps.Add("ID", _credential.ID);
            if (_credential != null)
            {
                baseSourceProps.Add("Name", _credential.Name);
                baseSourceProps.Add("CredentialType", _credential.CredentialType);
                baseSourceProps.Add("CredentialOwner", _credential.CredentialOwner);
            }
    
            if (_previousCredential != null)
            {
                PropertyBag prevsProps = GetPreviousProperties();
                foreach (KeyValuePair<string, object> previousProperty in prevsProps)
                {
                    CredentialPropertyEntity property = _credential.Properties.FirstOrDefault(p =>
                        !Equals(previousProperty.Value, EncryptedValue) && p.Name.Equals(previousProperty.Key));

                    if (property != null)
                    {
                        baseSourceProps[previousProperty.Key] = property.Value; //update to actual value
                    }
                }
                baseSourceProps.Add("PreviousProperties", prevsProps);
            }

            return baseSourceProps;
        }

        /// <summary>
        /// An inner join on key keeps only names present in both versions. Encrypted values are
        /// unwrapped to plaintext before comparison, and only the changed pairs are kept.
        /// ToDictionary throws if a key appears twice, for example a property name repeated in
        /// Properties.
        /// </summary>
        private PropertyBag GetPreviousProperties()
        {
            return new PropertyBag(GetProperties(_previousCredential)
                .Join(GetProperties(_credential),
                    kvp => kvp.Key,
                    kvp => kvp.Key,
                    (orig, upd) => new { orig.Key, OriginalValue = orig.Value, Value = upd.Value })
                .Where(values =>
                {
                    var originalValue = values.OriginalValue is EncryptedProperty originalEncrypted ? originalEncrypted.Value : values.OriginalValue;
                    var newValue = values.Value is EncryptedProperty newEncrypted ? newEncrypted.Value : values.Value;

                    return !Equals(originalValue, newValue);
                })
                .ToDictionary(values => values.Key, values => values.OriginalValue is EncryptedProperty ? EncryptedValue: values.OriginalValue));
        }

        /// <summary>
        /// Yields five fixed entries, keying the owner as "Owner", then each property. An encrypted
        /// property with a null value, or with no crypto helper, is skipped. Otherwise it is
        /// decrypted and wrapped, so its plaintext never reaches the output dictionary.
        /// </summary>
        private IEnumerable<KeyValuePair<string, object>> GetProperties(CredentialEntity credential)
        {
            yield return new KeyValuePair<string, object>("ID", credential.ID);
            yield return new KeyValuePair<string, object>("Name", credential.Name);
            yield return new KeyValuePair<string, object>("Description", credential.Description);
            yield return new KeyValuePair<string, object>("CredentialType", credential.CredentialType);
            yield return new KeyValuePair<string, object>("Owner", credential.CredentialOwner);

            foreach (CredentialPropertyEntity prop in credential.Properties)
            {
                if (prop.Encrypted)
                {
                    if (prop.Value == null || _cryptoHelper == null)
                        continue;

                    string value = _cryptoHelper.Decrypt(prop.Value);
                    yield return new KeyValuePair<string, object>(prop.Name, new EncryptedProperty(EncryptedValue, value));
                }
                else
                    yield return new KeyValuePair<string, object>(prop.Name, prop.Value);
            }
        }

        /// <summary>
        /// Pairs the mask with the decrypted value, so a comparison can use the plaintext while the
        /// output uses the mask.
        /// </summary>
        private class EncryptedProperty
        {
            public EncryptedProperty(string encryptedValue, string value)
            {
                EncryptedValue = encryptedValue;
                Value = value;
            }

            public string Value { get; }

            public string EncryptedValue { get; }
        }
    }
}
