using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Net.SNMP;

namespace ValteMex.Orion.Pollers.Framework.SNMP
{
    /// <summary>
    /// SNMP error numbers that pollers compare with: the helper reports noSuchObject and
    /// noSuchInstance values of SNMPv2 as noSuchName.
    /// </summary>
    public enum SnmpErrorCodes : uint
    {
        NoSuchObject = SnmpResponseException.NoSuchName
    }

    public partial class SnmpHelper
    {
        /// <summary>
        /// The row index of a one-index table value: "1.3.6.1.2.1.17.7.1.4.3.1.1.20" gives 20.
        /// </summary>
        public static int GetIndexFromOid(COID coid)
        {
            return coid.GetIndexFromOid();
        }
    }

    public abstract partial class SnmpPollerBase
    {
        /// <summary>
        /// Walks the subtree and keeps the values that filter accepts (all with no filter).
        /// </summary>
        protected List<COID> GetSubTree(string rootOid, Func<COID, bool> filter)
        {
            var subTree = GetSubTree(rootOid);
            return filter == null ? subTree : subTree.Where(filter).ToList();
        }

        protected COID[][] GetTable(IEnumerable<string> columnOids)
        {
            return SnmpHelper.GetTable(columnOids, Globals, Settings, Credentials);
        }

        /// <summary>
        /// Walks each column and hands every value to the converter at the column's position with
        /// the column OID and the row set, which the converters fill keyed as they choose (by row
        /// index).
        /// </summary>
        protected Dictionary<string, object> GetTable(List<string> columnOids,
            List<Action<string, COID, Dictionary<string, object>>> converters)
        {
            if (converters.Count < columnOids.Count)
                throw new ArgumentException("One converter is needed per column", "converters");

            var resultSet = new Dictionary<string, object>();
            for (int i = 0; i < columnOids.Count; i++)
            {
                foreach (var coid in GetSubTree(columnOids[i]))
                {
                    converters[i](columnOids[i], coid, resultSet);
                }
            }
            return resultSet;
        }
    }
}
