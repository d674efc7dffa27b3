using System;
using System.Collections.Generic;
using System.Linq;
using SWNetSnmp = ValteMex.Net.SNMP;
using ValteMex.Orion.Core.Models.Credentials;
using SWOrionSNMP = ValteMex.Orion.Pollers.Framework.SNMP;

namespace ValteMex.NTM.Pollers
{
    /// <summary>
    /// SNMP helper that reads a table while capping how many responses each column walk takes.
    /// </summary>
    public class NtmSnmpHelper : SWOrionSNMP.SnmpHelper
    {
        /// <param name="rowsLimit">Maximum number of rows to process</param>
        public static SWNetSnmp.COID[][] GetLimitedTable(IEnumerable<string> columnOIDs, SWOrionSNMP.SnmpGlobalSettings globalSettings,
                                              SWOrionSNMP.SnmpSettings nodeSettings, SnmpCredentials credentials, int rowsLimit)
        {
            //This function is a copy and pase from containing class to control Garbance Collection.
            // Includes performance improvement with dictionary of sub tree instead of list with FirstOrDefault function

            //It's better to use arrays than dictionaries, because we need
            //to access them constantly using a random index, and array give us an o(1) access speed
            //There is an issue that we don't know how many rows do we have, so that's why we have to sacrifice part of memory.
            //Additionally, we should remove extra values at the end of a method.
            Dictionary<string, SWNetSnmp.COID>[] result = new Dictionary<string, SWNetSnmp.COID>[columnOIDs.Count()];
            // Keeps only the last subtree error; columns after a failure are still walked.
            SWOrionSNMP.SnmpSubTreeResponseException error = null;

            int i = 0;
            foreach (string orignialColumnOid in columnOIDs)
            {
                result[i] = new Dictionary<string, SWNetSnmp.COID>();
                string rootOid = SWOrionSNMP.SnmpHelper.CorrectMissingDotInOID(orignialColumnOid);

                List<SWNetSnmp.COID> subTree;
                try
                {
                    // The counter is per column, so rowsLimit caps each column separately, e.g. 5
                    // columns at 1000 rows allow up to 5000 values.
                    int receivedResponses = 0;
                    // if our predicate is true get out of this function
                    subTree = GetSubTree(rootOid, globalSettings, nodeSettings, credentials,
                        coid => ++receivedResponses >= rowsLimit);
                }
                catch (SWOrionSNMP.SnmpSubTreeResponseException themException) // keep partial result and type of exception
                {
                    subTree = themException.PartialResult;
                    error = themException;
                }

                if (subTree != null)
                {
                    foreach (SWNetSnmp.COID coid in subTree)
                    {
                        // Stripping the column root leaves the row index, so the same row gets the
                        // same key in every column; this assumes each OID starts with rootOid.
                        string keyValueOid = coid.OID.Substring(rootOid.Length); // we need the same index for all table columns
                        if (!result[i].ContainsKey(keyValueOid))
                        {
                            result[i].Add(keyValueOid, coid);
                        }
                        // otherwise we've received duplicit data (seen in vmware,
                        // where whole table is returned even though only one row was requested)
                        // ... we just ignore duplicates
                    }
                }
                i++;
            }

            // Row keys come from the column with the most entries; a row absent from that column
            // is dropped from the result.
            var tableResult = ComposeGetTableResult(ref result);

            // If exception threw, rethrow it again with artificial table (may contain nulls - that's nothing new).
            if (error != null)
                throw new SWOrionSNMP.SnmpTableResponseException(error.ErrorNumber, error.Message, tableResult);

            // Row 0 of the result holds index keys, and rows 1..n hold the columns in the order of
            // columnOIDs.
            return tableResult;
        }

        /// <summary>
        /// Builds a jagged array of columnCount+1 arrays; every array is sized to the largest
        /// column and padded with null.
        /// </summary>
        private static SWNetSnmp.COID[][] ComposeGetTableResult(ref Dictionary<string, SWNetSnmp.COID>[] oids)
        {
            //Find largest array 
            int maxItemsCount = -1;
            // Throws on an empty column list, because the index stays -1 and oids[-1] is then
            // read.
            int largestArrayIndex = -1;

            for (int i = 0; i < oids.Length; i++)
            {
                var cnt = oids[i].Count;
                if (cnt > maxItemsCount)
                {
                    largestArrayIndex = i;
                    maxItemsCount = cnt;
                }
            }

            //Create result snmpValues
            var snmpValues = new SWNetSnmp.COID[(oids.Length + 1)][];

            //Create arrays to store snmpValues
            for (int i = 0; i <= oids.Length; i++)
            {
                snmpValues[i] = new SWNetSnmp.COID[maxItemsCount];
            }

            //Fill arrays
            var counter = 0;
            foreach (var largestArray in oids[largestArrayIndex].Keys)
            {
                // Synthetic index entry whose OID is the row suffix and whose value is empty, so
                // callers can loop from index 0.
                snmpValues[0][counter] = new SWNetSnmp.COID
                {
                    OID = largestArray,
                    Value = string.Empty,
                    ValueType = SWNetSnmp.SNMPValueType.Octet
                };

                for (int i = 1; i <= oids.Length; i++)
                {
                    // Null marks a row missing from this column; callers must check for it.
                    snmpValues[i][counter] = oids[i - 1].ContainsKey(largestArray) ? oids[i - 1][largestArray] : null;
                }

                counter++;
            }

            return snmpValues;
        }
    }
}
