using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Net.SNMP;
using ValteMex.Orion.Core.Models.Credentials;

namespace ValteMex.Orion.Pollers.Framework.SNMP
{
    /// <summary>
    /// SNMP requests of the pollers over the SNMP library's manager: one get, get-next, a walk of a
    /// subtree, a table read column by column.
    /// </summary>
    public partial class SnmpHelper
    {
        protected SnmpHelper()
        {
        }

        /// <summary>
        /// Gives the OID as the root of a subtree, with no leading dot and one trailing dot, so that
        /// "1.3.6.1.2.1.2.2.1.1" does not match "1.3.6.1.2.1.2.2.1.10.1" by prefix.
        /// </summary>
        public static string CorrectMissingDotInOID(string oid)
        {
            if (string.IsNullOrEmpty(oid))
                return oid;
            oid = oid.TrimStart('.');
            return oid.EndsWith(".", StringComparison.Ordinal) ? oid : oid + ".";
        }

        /// <summary>
        /// A request to the node's agent with the job's timeout and retries and the credentials:
        /// a community for SNMPv1/v2c, a user session for SNMPv3.
        /// </summary>
        public static SNMPRequest GetRequest(SnmpGlobalSettings globalSettings, SnmpSettings settings, SnmpCredentials credentials)
        {
            var request = new SNMPRequest
            {
                IP = settings.TargetIP,
                TargetPort = settings.AgentPort,
                Timeout = TimeSpan.FromMilliseconds(globalSettings.RequestTimeout),
                Retries = globalSettings.RequestRetries,
            };

            var v3 = credentials as SnmpCredentialsV3;
            if (settings.ProtocolVersion == SNMPVersion.SNMP3 || v3 != null)
            {
                if (v3 == null)
                    throw new ArgumentException("SNMPv3 needs SNMPv3 credentials", "credentials");
                request.SNMPVersion = 3;
                request.SessionHandle = new CV3SessionHandle
                {
                    Username = v3.UserName,
                    ContextName = v3.Context,
                    AuthType = (SNMPAuth)Enum.Parse(typeof(SNMPAuth), v3.AuthenticationType.ToString()),
                    AuthPassword = v3.AuthenticationPassword,
                    PrivacyType = (SNMPPriv)Enum.Parse(typeof(SNMPPriv), v3.PrivacyType.ToString()),
                    PrivacyPassword = v3.PrivacyPassword,
                };
            }
            else
            {
                request.SNMPVersion = settings.ProtocolVersion == SNMPVersion.SNMP1 ? 1 : 2;
                var v2 = credentials as SnmpCredentialsV2;
                request.Community = v2 != null ? v2.Community : string.Empty;
            }
            return request;
        }

        /// <summary>
        /// Sends one request for the OIDs; an error reply is thrown as SnmpResponseException, and
        /// an SNMPv2 noSuchObject / noSuchInstance value as noSuchName (31002).
        /// </summary>
        public static List<COID> Query(SnmpGlobalSettings globalSettings, SnmpSettings settings, SnmpCredentials credentials,
            SNMPQueryType queryType, IEnumerable<string> oids)
        {
            var request = GetRequest(globalSettings, settings, credentials);
            request.QueryType = queryType;
            if (queryType == SNMPQueryType.GetBulk)
                request.MaxReps = globalSettings.MaxReplies;
            foreach (var oid in oids)
            {
                request.OIDs.Add(oid.Trim('.'));
            }

            var response = SnmpManagerAdapter.Instance.Query(request);
            if (response.ErrorNumber != 0)
                throw new SnmpResponseException(response.ErrorNumber, response.ErrorDescription);

            var result = new List<COID>();
            for (int i = 0; i < response.OIDs.Count; i++)
            {
                var coid = response.OIDs[i];
                if (queryType == SNMPQueryType.Get &&
                    (coid.ValueType == SNMPValueType.OID_TYPE_NOSUCHOBJECT || coid.ValueType == SNMPValueType.OID_TYPE_NOSUCHINSTANCE))
                {
                    throw new SnmpResponseException(SnmpResponseException.NoSuchName, "No such name: " + coid.OID);
                }
                result.Add(coid);
            }
            return result;
        }

        /// <summary>
        /// Walks the subtree under rootOid until it leaves the subtree, the agent's MIB ends, or
        /// stopPredicate says stop after a value: SNMPv1 one get-next at a time, later versions
        /// get-bulk of MaxReplies values. An error part way gives SnmpSubTreeResponseException with
        /// the values read until then.
        /// </summary>
        public static List<COID> GetSubTree(string rootOid, SnmpGlobalSettings globalSettings, SnmpSettings settings,
            SnmpCredentials credentials, Func<COID, bool> stopPredicate = null)
        {
            string root = CorrectMissingDotInOID(rootOid);
            var queryType = settings.ProtocolVersion != SNMPVersion.SNMP1 && globalSettings.MaxReplies > 1
                ? SNMPQueryType.GetBulk
                : SNMPQueryType.GetNext;
            var result = new List<COID>();
            string current = root;
            while (true)
            {
                List<COID> reply;
                try
                {
                    reply = Query(globalSettings, settings, credentials, queryType, new[] { current });
                }
                catch (SnmpResponseException ex)
                {
                    // SNMPv1 ends a walk at the end of the MIB with noSuchName.
                    if (ex.ErrorNumber == SnmpResponseException.NoSuchName)
                        return result;
                    throw new SnmpSubTreeResponseException(ex.ErrorNumber, ex.Message, result);
                }

                if (reply.Count == 0)
                    return result;
                foreach (var coid in reply)
                {
                    if (coid.ValueType == SNMPValueType.OID_TYPE_ENDOFMIBVIEW ||
                        !coid.OID.StartsWith(root, StringComparison.Ordinal) ||
                        coid.OID == current.TrimEnd('.'))
                        return result;

                    result.Add(coid);
                    if (stopPredicate != null && stopPredicate(coid))
                        return result;
                    current = coid.OID;
                }
            }
        }

        /// <summary>
        /// Reads the table columns and gives columnOIDs.Count + 1 arrays of equal length: array 0
        /// holds each row's index (its OID is the index, e.g. "12" or "0.5.3"), array i the value of
        /// column i in that row, or null where the column lacks the row.
        /// </summary>
        public static COID[][] GetTable(IEnumerable<string> columnOIDs, SnmpGlobalSettings globalSettings, SnmpSettings settings,
            SnmpCredentials credentials)
        {
            var columns = columnOIDs.ToList();
            var values = new Dictionary<string, COID>[columns.Count];
            var rows = new List<string>();
            var seenRows = new HashSet<string>();
            SnmpSubTreeResponseException error = null;

            for (int i = 0; i < columns.Count; i++)
            {
                string root = CorrectMissingDotInOID(columns[i]);
                List<COID> subTree;
                try
                {
                    subTree = GetSubTree(root, globalSettings, settings, credentials);
                }
                catch (SnmpSubTreeResponseException ex)
                {
                    subTree = ex.PartialResult;
                    error = ex;
                }

                values[i] = new Dictionary<string, COID>();
                foreach (var coid in subTree)
                {
                    string index = coid.OID.Substring(root.Length);
                    if (values[i].ContainsKey(index))
                        continue;
                    values[i].Add(index, coid);
                    if (seenRows.Add(index))
                        rows.Add(index);
                }
            }

            var table = new COID[columns.Count + 1][];
            for (int i = 0; i <= columns.Count; i++)
            {
                table[i] = new COID[rows.Count];
            }
            for (int r = 0; r < rows.Count; r++)
            {
                table[0][r] = new COID { OID = rows[r], Value = string.Empty, ValueType = SNMPValueType.Octet };
                for (int i = 0; i < columns.Count; i++)
                {
                    COID coid;
                    table[i + 1][r] = values[i].TryGetValue(rows[r], out coid) ? coid : null;
                }
            }

            if (error != null)
                throw new SnmpTableResponseException(error.ErrorNumber, error.Message, table);
            return table;
        }
    }
}
