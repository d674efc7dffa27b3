using System.Globalization;
using ValteMex.Net.SNMP;

namespace ValteMex.Orion.Pollers.Framework.SNMP
{
    public static class COIDExtensions
    {
        /// <summary>
        /// The last sub-identifier of the OID, the row index of a one-index table:
        /// "1.3.6.1.2.1.17.1.4.1.2.12" gives 12.
        /// </summary>
        public static int GetIndexFromOid(this COID coid)
        {
            string oid = coid.OID.TrimEnd('.');
            return int.Parse(oid.Substring(oid.LastIndexOf('.') + 1), CultureInfo.InvariantCulture);
        }
    }
}
