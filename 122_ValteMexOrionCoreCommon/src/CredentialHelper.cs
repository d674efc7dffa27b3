/*
 * Converts SNMP credentials between the Common.Models shapes, the Models.Credentials types and
 * SnmpEntry, and also loads node credentials, finds stored credentials that changed, and checks
 * FIPS compatibility. ParseCredentials and ParseCredentialsFromNode build SnmpCredentialsV2 or
 * SnmpCredentialsV3 objects, or fetch a UsernamePasswordCredential through CredentialManager for
 * WMI nodes. GetSnmpEntry converts in the other direction, into SnmpEntry. Each enum switch pairs
 * values by name and turns any value it does not list into None. The only shared state is the
 * static log, which records failed lookups and comparisons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.DALs;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.SharedCredentials;
using ValteMex.Orion.Core.SharedCredentials.Credentials;
using CCred = ValteMex.Orion.Core.SharedCredentials.Credential;
using CManager = ValteMex.Orion.Core.SharedCredentials.CredentialManager;
using ValteMex.Orion.Core.Models.Credentials;

namespace ValteMex.Orion.Core.Common
{
	public static class CredentialHelper
	{
		/// <summary>
		/// One logger serves every call, because the class is static.
		/// </summary>
		private static readonly Log log = new Log();

        /// <summary>
        /// Builds a V3 credential from the Common-model credentials and reads only their SNMPv3
        /// fields, so the result is always V3. A null argument throws NullReferenceException on the
        /// first property read.
        /// </summary>
        public static CCred ParseCredentials(ValteMex.Orion.Core.Common.Models.SnmpCredentials snmpCreds)
        {
            SnmpCredentialsV3 credentials = new SnmpCredentialsV3()
            {
                UserName = snmpCreds.SNMPv3UserName,
                AuthenticationKeyIsPassword = snmpCreds.SNMPV3AuthKeyIsPwd,
                AuthenticationPassword = snmpCreds.SNMPv3AuthPassword,
                PrivacyKeyIsPassword = snmpCreds.SNMPV3PrivKeyIsPwd,
                PrivacyPassword = snmpCreds.SNMPv3PrivacyPassword,
                Context = snmpCreds.SnmpV3Context,
                Name = snmpCreds.CredentialName
            };
            // Maps each privacy value to the value of the same name; any other value becomes None.
            switch (snmpCreds.SNMPv3PrivacyType)
            {
            case ValteMex.Orion.Core.Common.Models.SNMPv3PrivacyType.AES256:
                credentials.PrivacyType = ValteMex.Orion.Core.Models.Credentials.SNMPv3PrivacyType.AES256;
                break;
            case ValteMex.Orion.Core.Common.Models.SNMPv3PrivacyType.AES192:
                credentials.PrivacyType = ValteMex.Orion.Core.Models.Credentials.SNMPv3PrivacyType.AES192;
                break;
            case ValteMex.Orion.Core.Common.Models.SNMPv3PrivacyType.AES128:
                credentials.PrivacyType = ValteMex.Orion.Core.Models.Credentials.SNMPv3PrivacyType.AES128;
                break;
            case ValteMex.Orion.Core.Common.Models.SNMPv3PrivacyType.DES56:
                credentials.PrivacyType = ValteMex.Orion.Core.Models.Credentials.SNMPv3PrivacyType.DES56;
                break;
            default:
                credentials.PrivacyType = ValteMex.Orion.Core.Models.Credentials.SNMPv3PrivacyType.None;
                break;
            }

            // Auth values map by name in the same way, and SHA1 stays SHA1 here, while
            // GetSnmpEntry turns it into SnmpAuthMethod.SHA.
            switch (snmpCreds.SNMPv3AuthType)
            {
                case ValteMex.Orion.Core.Common.Models.SNMPv3AuthType.MD5:
                    credentials.AuthenticationType = ValteMex.Orion.Core.Models.Credentials.SNMPv3AuthType.MD5;
                    break;
                case ValteMex.Orion.Core.Common.Models.SNMPv3AuthType.SHA1:
                    credentials.AuthenticationType = ValteMex.Orion.Core.Models.Credentials.SNMPv3AuthType.SHA1;
                    break;
                case ValteMex.Orion.Core.Common.Models.SNMPv3AuthType.SHA256:
                    credentials.AuthenticationType = ValteMex.Orion.Core.Models.Credentials.SNMPv3AuthType.SHA256;
                    break;
                case ValteMex.Orion.Core.Common.Models.SNMPv3AuthType.SHA512:
                    credentials.AuthenticationType = ValteMex.Orion.Core.Models.Credentials.SNMPv3AuthType.SHA512;
                    break;
                default:
                    credentials.AuthenticationType = ValteMex.Orion.Core.Models.Credentials.SNMPv3AuthType.None;
                    break;
            }
            return credentials;
        }


        /// <summary>
        /// Returns SNMP credentials for SNMP nodes and for Agent nodes whose SNMP version is not
        /// None. For WMI nodes whose settings hold a credential ID that parses, it returns a stored
        /// username/password credential, and in every other case it returns null.
        /// </summary>
        public static CCred ParseCredentialsFromNode(Node orionNode)
        {
            // snmp settings
            if (orionNode.NodeSubType == NodeSubType.SNMP || (orionNode.NodeSubType == NodeSubType.Agent && orionNode.SNMPVersion != ValteMex.Orion.Core.Common.Models.SNMPVersion.None))
            {
                // snmp version 1|2c
                if (orionNode.SNMPVersion == ValteMex.Orion.Core.Common.Models.SNMPVersion.SNMP1 || orionNode.SNMPVersion == ValteMex.Orion.Core.Common.Models.SNMPVersion.SNMP2c)
                {
                    // SNMP1 and SNMP2c share this one type, and only the community string from the
                    // node's read-only credentials is copied.
                    SnmpCredentialsV2 credentials = new SnmpCredentialsV2()
                    {
                        Community = orionNode.ReadOnlyCredentials.CommunityString
                    };
                    return credentials;
                }
                // snmp version 3
                if (orionNode.SNMPVersion == ValteMex.Orion.Core.Common.Models.SNMPVersion.SNMP3)
                {

                    // Unlike ParseCredentials, this V3 object gets no Name.
                    SnmpCredentialsV3 credentials = new SnmpCredentialsV3()
                    {
                        UserName = orionNode.ReadOnlyCredentials.SNMPv3UserName,
                        AuthenticationKeyIsPassword = orionNode.ReadOnlyCredentials.SNMPV3AuthKeyIsPwd,
                        AuthenticationPassword = orionNode.ReadOnlyCredentials.SNMPv3AuthPassword,
                        PrivacyKeyIsPassword = orionNode.ReadOnlyCredentials.SNMPV3PrivKeyIsPwd,
                        PrivacyPassword = orionNode.ReadOnlyCredentials.SNMPv3PrivacyPassword,
                        Context = orionNode.ReadOnlyCredentials.SnmpV3Context,
                    };
                    // These two switches repeat the mapping in ParseCredentials, so a change to
                    // either mapping must be made in both places.
                    switch (orionNode.ReadOnlyCredentials.SNMPv3PrivacyType)
                    {
                    case ValteMex.Orion.Core.Common.Models.SNMPv3PrivacyType.AES256:
                        credentials.PrivacyType = ValteMex.Orion.Core.Models.Credentials.SNMPv3PrivacyType.AES256;
                        break;
                    case ValteMex.Orion.Core.Common.Models.SNMPv3PrivacyType.AES192:
                        credentials.PrivacyType = ValteMex.Orion.Core.Models.Credentials.SNMPv3PrivacyType.AES192;
                        break;
                    case ValteMex.Orion.Core.Common.Models.SNMPv3PrivacyType.AES128:
                        credentials.PrivacyType = ValteMex.Orion.Core.Models.Credentials.SNMPv3PrivacyType.AES128;
                        break;
                    case ValteMex.Orion.Core.Common.Models.SNMPv3PrivacyType.DES56:
                        credentials.PrivacyType = ValteMex.Orion.Core.Models.Credentials.SNMPv3PrivacyType.DES56;
                        break;
                    default:
                        credentials.PrivacyType = ValteMex.Orion.Core.Models.Credentials.SNMPv3PrivacyType.None;
                        break;
                    }

                    switch (orionNode.ReadOnlyCredentials.SNMPv3AuthType)
                    {
                    case ValteMex.Orion.Core.Common.Models.SNMPv3AuthType.MD5:
                        credentials.AuthenticationType = ValteMex.Orion.Core.Models.Credentials.SNMPv3AuthType.MD5;
                        break;
                    case ValteMex.Orion.Core.Common.Models.SNMPv3AuthType.SHA1:
                        credentials.AuthenticationType = ValteMex.Orion.Core.Models.Credentials.SNMPv3AuthType.SHA1;
                        break;
                    case ValteMex.Orion.Core.Common.Models.SNMPv3AuthType.SHA256:
                        credentials.AuthenticationType = ValteMex.Orion.Core.Models.Credentials.SNMPv3AuthType.SHA256;
                        break;
                    case ValteMex.Orion.Core.Common.Models.SNMPv3AuthType.SHA512:
                        credentials.AuthenticationType = ValteMex.Orion.Core.Models.Credentials.SNMPv3AuthType.SHA512;
                        break;
                    default:
                        credentials.AuthenticationType = ValteMex.Orion.Core.Models.Credentials.SNMPv3AuthType.None;
                        break;
                    }
                    return credentials;
                }
            }

            // wmi settings
            int credId;
            // An SNMP node whose version is not 1, 2c or 3 also lands here and returns null, since
            // it is not WMI. The setting must exist and parse as Int32: "12" gives credId 12,
            // while "abc" or a missing key goes straight to null.
            if (orionNode.NodeSubType == NodeSubType.WMI &&
                orionNode.NodeSettings.ContainsKey(NodeSettingsNames.WmiCredentialSettingName) &&
                Int32.TryParse(orionNode.NodeSettings[NodeSettingsNames.WmiCredentialSettingName], out credId))
            {
                CManager c = new CManager();
                {
                    try
                    {
                        // Only that one ID is requested and the first result is taken, so an empty
                        // result gives null; an exception is logged and also ends in null.
                        return c.GetCredentials<UsernamePasswordCredential>(new[] { credId }).FirstOrDefault();
                    }
                    catch(Exception ex)
                    {
                        log.Error(string.Format("Exception occured when getting credentials ID [{0}]", credId), ex);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Chooses a branch by Version and then checks that the runtime type fits it. A V3 version
        /// on an object that is not SnmpCredentialsV3 throws ArgumentException. A 1 or 2c version
        /// on an object that is not SnmpCredentialsV2 throws the same, as does any other version.
        /// </summary>
        public static SnmpEntry GetSnmpEntry(ValteMex.Orion.Core.Models.Credentials.SnmpCredentials credentials)
        {
            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }

            if (credentials.Version == ValteMex.Orion.Core.Models.Credentials.SNMPVersion.SNMP3)
            {
                //its of V3 type
                SnmpCredentialsV3 v3Credentials = credentials as SnmpCredentialsV3;
                if (v3Credentials != null)
                {
                    // AuthLevel is a direct enum cast, so it relies on both enums using the same
                    // numeric values. The two key-is-password flags are copied to AuthIsKey and
                    // PrivIsKey as they are.
                    SnmpEntry entry = new SnmpEntry
                    {
                        Version = ValteMex.Orion.Core.Common.Models.SNMPVersion.SNMP3,
                        Name = v3Credentials.Name,
                        UserName = v3Credentials.UserName,
                        Context = v3Credentials.Context,
                        AuthLevel = (ValteMex.Orion.Core.Common.Models.SnmpAuthenticationLevel)v3Credentials.AuthenticationLevel,
                        AuthPassword = v3Credentials.AuthenticationPassword,
                        AuthIsKey = v3Credentials.AuthenticationKeyIsPassword,
                        PrivPassword = v3Credentials.PrivacyPassword,
                        PrivIsKey = v3Credentials.PrivacyKeyIsPassword
                    };

                    // SHA1 becomes SnmpAuthMethod.SHA, and any value not listed becomes None.
                    switch (v3Credentials.AuthenticationType)
                    {
                        case ValteMex.Orion.Core.Models.Credentials.SNMPv3AuthType.MD5:
                            entry.AuthMethod = SnmpAuthMethod.MD5;
                            break;
                        case ValteMex.Orion.Core.Models.Credentials.SNMPv3AuthType.SHA1:
                            entry.AuthMethod = SnmpAuthMethod.SHA;
                            break;
                        case ValteMex.Orion.Core.Models.Credentials.SNMPv3AuthType.SHA256:
                            entry.AuthMethod = SnmpAuthMethod.SHA256;
                            break;
                        case ValteMex.Orion.Core.Models.Credentials.SNMPv3AuthType.SHA512:
                            entry.AuthMethod = SnmpAuthMethod.SHA512;
                            break;
                        default:
                            entry.AuthMethod = SnmpAuthMethod.None;
                            break;
                    }

                    // AES128 maps to SnmpPrivMethod.AES and DES56 to DES, because the names differ
                    // between the two enum sets.
                    switch (v3Credentials.PrivacyType)
                    {
                        case ValteMex.Orion.Core.Models.Credentials.SNMPv3PrivacyType.AES256:
                            entry.PrivMethod = SnmpPrivMethod.AES256;
                            break;
                        case ValteMex.Orion.Core.Models.Credentials.SNMPv3PrivacyType.AES192:
                            entry.PrivMethod = SnmpPrivMethod.AES192;
                            break;
                        case ValteMex.Orion.Core.Models.Credentials.SNMPv3PrivacyType.AES128:
                            entry.PrivMethod = SnmpPrivMethod.AES;
                            break;
                        case ValteMex.Orion.Core.Models.Credentials.SNMPv3PrivacyType.DES56:
                            entry.PrivMethod = SnmpPrivMethod.DES;
                            break;
                        default:
                            entry.PrivMethod = SnmpPrivMethod.None;
                            break;
                    }
                    return entry;
                }
                throw new ArgumentException("Invalid credential type");
            }

            if (credentials.Version == ValteMex.Orion.Core.Models.Credentials.SNMPVersion.SNMP1 || credentials.Version == ValteMex.Orion.Core.Models.Credentials.SNMPVersion.SNMP2c)
            {
                SnmpCredentialsV2 v2Credentials = credentials as SnmpCredentialsV2;
                if (v2Credentials != null)
                {
                    // SNMP2c keeps 2c, and every other value that reaches this branch is SNMP1.
                    // The community string goes into Name.
                    SnmpEntry entry = new SnmpEntry
                    {
                        Version = credentials.Version == ValteMex.Orion.Core.Models.Credentials.SNMPVersion.SNMP2c ? ValteMex.Orion.Core.Common.Models.SNMPVersion.SNMP2c : ValteMex.Orion.Core.Common.Models.SNMPVersion.SNMP1,
                        Name = v2Credentials.Community
                    };
                    return entry;
                }
                throw new ArgumentException("Invalid credential type");
            }

            throw new ArgumentException("Invalid credential type");
        }

        /// <summary>
        /// Returns the IDs of supplied credentials whose stored copy fails that credential's own
        /// Match check. Supplied credentials without an ID are ignored, and those not implementing
        /// ICredentialMatch are logged and skipped. A duplicate ID in the input makes
        /// Dictionary.Add throw ArgumentException. Example: supplied IDs 3 and 5, where stored 3
        /// matches and stored 5 differs, gives [5]. A supplied ID with no stored counterpart never
        /// appears in the result.
        /// </summary>
        public static List<int> CompareCredentialsWithDB<T>(List<T> credentials) where T : CCred, new()
        {
            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }
            List<int> toUpdate = new List<int>();
            // With empty input the method returns at once and the manager is never queried.
            if (credentials.Count == 0)
            {
                return toUpdate;
            }
            // Keying the supplied credentials by ID gives one lookup per stored credential instead
            // of a nested scan.
            var toMatch = new Dictionary<int, ICredentialMatch>();
            foreach (T cred in credentials)
            {
                CCred credential = cred;
                ICredentialMatch match = credential as ICredentialMatch;
                if (credential.ID.HasValue)
                {
                    if (match != null)
                    {
                        toMatch.Add(credential.ID.Value, match);
                    }
                    else
                    {
                        log.ErrorFormat("Credentials of type {0} and ID {1} are not implementing ICredentialMatch", credential.GetType(), credential.ID);
                    }
                }
            }
            // The manager is called without an ID filter, so every credential it returns is
            // checked against the dictionary, and unrelated IDs are simply passed over.
            IEnumerable<T> storedCredentials = new CredentialManager().GetCredentials<T>();
            foreach (T storedCredential in storedCredentials)
            {
                CCred credential = storedCredential;
                if (!credential.ID.HasValue)
                {
                    log.Error("Loaded credential has no ID");
                }
                else if (toMatch.ContainsKey(credential.ID.Value))
                {
                    // Match runs on the supplied credential with the stored one as its argument,
                    // and false queues the ID for update.
                    if (!toMatch[credential.ID.Value].Match(credential))
                    {
                        toUpdate.Add(credential.ID.Value);
                    }
                }
            }
            return toUpdate;
        }

        /// <summary>
        /// Rejects MD5 authentication and DES56 privacy, and any other pair passes, including None.
        /// For example, SHA256 with AES128 gives true, and SHA1 with DES56 gives false.
        /// </summary>
        public static bool IsFIPSCompatible(SnmpCredentialsV3 credentials)
        {
            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }

            return credentials.AuthenticationType != ValteMex.Orion.Core.Models.Credentials.SNMPv3AuthType.MD5 && credentials.PrivacyType != ValteMex.Orion.Core.Models.Credentials.SNMPv3PrivacyType.DES56;
        }

        /// <summary>
        /// Applies the same rule to the Common-model enums, so both shapes give the same answer for
        /// matching values.
        /// </summary>
        public static bool IsFIPSCompatible(ValteMex.Orion.Core.Common.Models.SnmpCredentials credentials)
        {
            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }
            return credentials.SNMPv3AuthType != ValteMex.Orion.Core.Common.Models.SNMPv3AuthType.MD5 && credentials.SNMPv3PrivacyType != ValteMex.Orion.Core.Common.Models.SNMPv3PrivacyType.DES56;
        }
    }
}
