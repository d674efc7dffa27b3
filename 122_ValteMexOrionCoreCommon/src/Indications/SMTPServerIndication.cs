/*
 * Describes an SMTP server event, optionally with its credentials. The constructors take an ID and
 * address, a new and old SmtpServer, or ready-made current and original bags that are checked for
 * SMTPServerID and Address. GetSMTPServerProperties seeds the bag with credential fields chosen by
 * credential type, and CheckProperties compares current against original for Updated indications.
 * GetSourceInstanceProperties reports the changes, with Password and ClientSecret values replaced
 * by the hidden-password marker through MaskSecret.
 */
using System;
using System.Collections.Generic;
using ValteMex.InformationService.Contract2;
using ValteMex.Orion.Core.Common.DALs;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.SharedCredentials.Credentials;

namespace ValteMex.Orion.Core.Common.Indications
{
    public class SMTPServerIndication : Indication
    {
        private readonly int _id;
        /// <summary>
        /// Holds the server address, which is reported under the Address key.
        /// </summary>
        private readonly string _name;

        /// <summary>
        /// The bags kept here and in OldSMTPServerProperties hold unmasked credential values;
        /// masking happens only when the source-instance bag is built.
        /// </summary>
        public PropertyBag SMTPServerProperties { get; private set; }

        public PropertyBag OldSMTPServerProperties { get; private set; }

        public PropertyBag ChangedSMTPServerProperties { get; private set; }

        public SMTPServerIndication(IndicationType indicationType, int id, string name)
            : base(indicationType)
        {
            _id = id;
            _name = name;
        }

        public SMTPServerIndication(IndicationType indicationType, SmtpServer smtpServer, SmtpServer oldsmtpServer)
            : base(indicationType)
        {
            _id = smtpServer.ServerID;
            _name = smtpServer.Address;
            SMTPServerProperties = GetSMTPServerProperties(smtpServer);
            // oldsmtpServer is read directly, so it must be non-null.
            OldSMTPServerProperties = GetSMTPServerProperties(oldsmtpServer);
            ChangedSMTPServerProperties = CheckProperties();
        }

        public SMTPServerIndication(IndicationType indicationType, PropertyBag currentProperties, PropertyBag originProperties)
            : base(indicationType)
        {
            if (!currentProperties.ContainsKey("SMTPServerID") || !currentProperties.ContainsKey("Address"))
            {
                throw new ArgumentException("currentProperties should contain 'SMTPServerID' and 'Address' keys");
            }

            // Parsed from the value's string form, so an int and a numeric string both work; null
            // or non-numeric values are rejected.
            if (currentProperties["SMTPServerID"] == null || !int.TryParse(currentProperties["SMTPServerID"].ToString(), out _id))
            {
                throw new ArgumentException("currentProperties should contain invalid 'SMTPServerID' value");
            }

            if (currentProperties["Address"] == null)
            {
                throw new ArgumentException("currentProperties should contain invalid 'Address' value");
            }

            // Throws InvalidCastException if Address is not a string.
            _name = (string)currentProperties["Address"];
            SMTPServerProperties = currentProperties;
            OldSMTPServerProperties = originProperties;
            ChangedSMTPServerProperties = CheckProperties();
        }

        private PropertyBag GetSMTPServerProperties(SmtpServer smtpServer)
        {
            // Stays empty when Credentials is null or of any other type, and then no credential
            // keys are added.
            Dictionary<string, object> credentials = new Dictionary<string, object>();
            if (smtpServer.Credentials is SmtpServerCredential smtpServerCredential)
            {
                // Basic credentials give Username and Password, while OAuth2 credentials give
                // ClientSecret, ClientId, Scope, AccessTokenUrl and Tenant, so switching kinds
                // changes the key set.
                credentials = new Dictionary<string, object>
                {
                    { "Username", smtpServerCredential.Username },
                    { "Password", smtpServerCredential.Password }
                };
            }
            else if (smtpServer.Credentials is OAuth2Credential oAuth2Credential)
            {
                credentials = new Dictionary<string, object>
                {
                    { "ClientSecret", oAuth2Credential.ClientSecret },
                    { "ClientId", oAuth2Credential.ClientId },
                    { "Scope", oAuth2Credential.Scope },
                    { "AccessTokenUrl", oAuth2Credential.AccessTokenUrl },
                    { "Tenant", oAuth2Credential.Tenant }
                };
            }

            var properties = new PropertyBag(credentials);
            properties.Add("SMTPServerID", smtpServer.ServerID);
            properties.Add("Address", smtpServer.Address);
            properties.Add("BackupServerID", smtpServer.BackupServerID);
            properties.Add("Port", smtpServer.Port);
            properties.Add("EnabledSSL", smtpServer.EnableSSL);

            return properties;
        }

        private PropertyBag CheckProperties()
        {
            PropertyBag result = new PropertyBag();

            if (indicationType == Indications.IndicationType.Updated && SMTPServerProperties != null)
            {
                foreach (var property in SMTPServerProperties)
                {
                    // The HiddenPassword exclusion binds only to the last clause. A current value
                    // equal to the marker is not reported when the old bag has the key with
                    // another value, whatever the key is. It is still reported when the old bag is
                    // null or lacks the key. Example: a Password equal to the marker, compared
                    // with an old real password, yields no change.
                    if (OldSMTPServerProperties == null
                        || !OldSMTPServerProperties.ContainsKey(property.Key)
                        || (property.Value == null && OldSMTPServerProperties[property.Key] != null)
                        || (property.Value != null && !property.Value.Equals(OldSMTPServerProperties[property.Key])
                            && !property.Value.Equals(SmtpServerDAL.HiddenPassword)))
                    {
                        result.Add(property.Key, property.Value);
                    }
                }
            }

            return result;
        }

        public override PropertyBag GetSourceInstanceProperties()
        {
            PropertyBag basicProperties = new PropertyBag();

            basicProperties.Add("InstanceType", "Orion.SMTPServers");
            basicProperties.Add("SMTPServerID", _id);
            basicProperties.Add("Address", _name);

            PropertyBag properties = basicProperties;

            // Null only after the ID-and-address constructor; then only the identity keys are
            // returned.
            if (ChangedSMTPServerProperties == null)
            {
                return properties;
            }

            PropertyBag previousProperties = new PropertyBag();

            // set the real change
            foreach (var property in ChangedSMTPServerProperties)
            {
                // get current properties
                if (!properties.ContainsKey(property.Key))
                {
                    properties.Add(property.Key, MaskSecret(property.Key, property.Value));
                }

                // get prevoiuse properties
                if (OldSMTPServerProperties == null)
                {
                    previousProperties.Add(property.Key, null);
                }
                else
                {
                    // Old secret values are masked too, so neither side exposes a non-null
                    // Password or ClientSecret.
                    previousProperties.Add(property.Key, OldSMTPServerProperties.ContainsKey(property.Key) ? MaskSecret(property.Key, OldSMTPServerProperties[property.Key]) : null);
                }
            }

            properties.Add("PreviousProperties", previousProperties);

            return properties;
        }

        /// <summary>
        /// Null values pass through unchanged, so a missing secret stays null rather than turning
        /// into the marker.
        /// </summary>
        private static object MaskSecret(string key, object value)
        {
            return value != null && (key == "Password" || key == "ClientSecret")
                ? SmtpServerDAL.HiddenPassword
                : value;
        }
    }
}
