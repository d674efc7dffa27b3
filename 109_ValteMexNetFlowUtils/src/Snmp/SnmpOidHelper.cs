namespace ValteMex.Netflow.Utils.Snmp
{
    using ValteMex.Logging;

    using System;

    /// <summary>
    /// Provides helper methods for working with SNMP OIDs
    /// </summary>
    public static class SnmpOidHelper
    {
        /// <summary>
        /// The <see cref="Log"/> instance to use for logging.
        /// </summary>
        private static readonly Log log = new Log();

        /// <summary>
        /// Determines if two OIDs are related, for example parent and child.
        /// </summary>
        /// <remarks>This is useful for instance in GETNEXT like actions</remarks>
        /// <param name="queryOid">
        /// The requested OID.
        /// </param>
        /// <param name="returnedOid">
        /// The returned OID.
        /// </param>
        /// <returns>
        /// Whether the OIDs are related.
        /// </returns>
        public static bool AreRelatedOids(string queryOid, string returnedOid)
        {
            // Two null OIDs compare as equal. A single null reaches Split and throws.
            log.DebugFormat("Comparing related oids {0} and {1}", queryOid, returnedOid);
            // Are the oids equal
            if (string.Compare(queryOid, returnedOid, StringComparison.Ordinal) == 0)
            {
                log.Debug("OIDs are equal");
                return true;
            }

            // Matching is per dot-separated part, not per character. So "1.3.6.1.2" is not related
            // to "1.3.6.1.20", and a leading dot adds an empty first part.
            string[] queryOidParts = queryOid.Split('.');
            string[] returnedOidParts = returnedOid.Split('.');

            // Is the returned oid shorter than the requested one
            if (queryOidParts.Length > returnedOidParts.Length)
            {
                log.Debug("Returned OID is not child of the request oid");
                return false;
            }

            // Indexing the returned parts is in range because the length check above ensures there
            // are at least as many.
            for (int i = 0; i < queryOidParts.Length; i++)
            {
                if (string.Compare(queryOidParts[i], returnedOidParts[i], StringComparison.Ordinal) != 0)
                {
                    log.Debug("OIDs are not related");
                    return false;
                }
            }

            log.Debug("OIDs are related");
            return true;
        }
    }
}
