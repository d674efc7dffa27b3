/*
 * Checks whether an SNMP agent answers by querying a single value and judging the reply.
 * ValidateSNMP wraps the work in a log block. InternalValidateSNMP builds the request, attaching
 * either a v3 session with user, auth, privacy and context, or only a community string. It then
 * queries through a manager obtained from the GetSnmpManager factory and passes the single
 * returned value to CheckValidSysObjectOID. A null response, a nonzero error, the wrong number of
 * results or an unacceptable value type each produce false.
 */
using System;
using System.Text.RegularExpressions;
using ValteMex.Logging;
using ValteMex.Net.SNMP;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Common
{
    public class SNMPValidate
    {
        private static readonly Log _log = new Log();
        /// <summary>
        /// This is a replaceable factory, and being internal lets other code in the assembly supply
        /// a different ISnmpManager. Each validation invokes it once and disposes the manager when
        /// the query finishes.
        /// </summary>
        internal static Func<ISnmpManager> GetSnmpManager = () => new SNMPManager();

        public static bool ValidateSNMP(SNMPVersion snmpVersion, string ip, uint snmpPort, string community, string authKey, bool authKeyIsPwd, SNMPAuth authType, SNMPPriv privacyType, string privacyPassword, bool privKeyIsPwd, string context, string username)
        {
            using (_log.Block("ValidateSNMP"))
            {
                return InternalValidateSNMP(snmpVersion, ip, snmpPort, community, 
                    authKey, authKeyIsPwd, authType, privacyType, privacyPassword, privKeyIsPwd, context, username);
            }
        }

        private static bool InternalValidateSNMP(SNMPVersion snmpVersion, string ip, uint snmpPort, string community, string authKey, bool authKeyIsPwd, SNMPAuth authType, SNMPPriv privacyType, string privacyPassword, bool privKeyIsPwd, string context, string username)
        {
            _log.Debug("Preparing ValidateSNMP Request");
            SNMPRequest request = new SNMPRequest
            {
                SNMPVersion = (int)snmpVersion,
                IPAddress = ip,
                TargetPort = (int)snmpPort
            };

            // The v3 branch depends on the enum's numeric value cast to int being exactly 3. Every
            // other version sends only the community string.
            if (request.SNMPVersion == 3)
            {
                CV3SessionHandle v3info = new CV3SessionHandle();
                v3info.Username = username;
                // Each flag decides whether its secret is set as a password or as an already
                // derived key. The privacy secret arrives through privacyPassword in both cases.
                if (authKeyIsPwd)
                    v3info.AuthPassword = authKey;
                else
                    v3info.AuthKey = authKey;
                v3info.AuthType = authType;
                v3info.ContextName = context;
                v3info.PrivacyType = privacyType;
                if (privKeyIsPwd)
                    v3info.PrivacyPassword = privacyPassword;
                else
                    v3info.PrivacyKey = privacyPassword;

                request.SessionHandle = v3info;
            }
            else
            {
                request.Community = community;
            }

            // This OID is the standard MIB-II sysObjectID scalar, which a responding agent answers
            // with an OID-typed value.
            request.OIDs.Add("1.3.6.1.2.1.1.2.0");
            using (ISnmpManager snmp = GetSnmpManager.Invoke())
            {
                SNMPResponse response = snmp.Query(request);

                if (response == null)
                    return false;

                if (response.ErrorNumber != 0)
                {
                    _log.DebugFormat("Response failed with error {0} - {1}", response.ErrorNumber, response.ErrorDescription);
                    return false;
                }

                // Only one OID was requested, so exactly one value is expected; zero or several
                // results count as failure.
                if (response.OIDs.Count != 1)
                {
                    _log.Debug("Response did not returned results");
                    return false;
                }

                return CheckValidSysObjectOID(response.OIDs[0]);
            }
        }

        public static bool CheckValidSysObjectOID(COID sysOID)
        {
            if (sysOID == null)
            {
                _log.Debug("Response returned null value");
                return false;
            }
            // A STRING reply is still accepted when it looks like a dotted numeric OID: ".1.3.6"
            // and "1.3.6" match, while "1.3." and "abc" do not. Every other value type fails.
            if (sysOID.ValueType != SNMPValueType.OID)
            {
                if (sysOID.ValueType == SNMPValueType.STRING && Regex.IsMatch(sysOID.Value, @"^\.?\d+(\.\d+)*$"))
                    return true;

                _log.DebugFormat("Response has wrong data type {0} - {1}", sysOID.ValueType, sysOID.Value);
                return false;
            }
            return true;
        }
    }
}
