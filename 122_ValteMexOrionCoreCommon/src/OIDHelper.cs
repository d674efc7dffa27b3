/*
 * Classifies sysObjectID strings by comparing them with fixed OID values and prefixes, and derives
 * a parent OID by dropping the last dotted component. IsNexusDevice uses prefix matching through
 * Extend, so a match must end on a component boundary. The H3c checks use exact ordinal equality;
 * IsH3cGen1 and IsH3cLegacy also accept two broad prefixes. Each method is static and independent.
 */
using System;

namespace ValteMex.Orion.Core.Common
{
    public static class OIDHelper
    {
        /// <summary>
        /// Each prefix gets a trailing dot only when it is shorter than the input, so an exact match
        /// like "...3.612" passes while "...3.6120" does not. A null argument throws
        /// NullReferenceException.
        /// </summary>
        public static bool IsNexusDevice(string SysObjectID)
        {
            // The input length is taken once and every candidate prefix is extended against it;
            // "1.3.6.1.4.1.9.12.3.1.3.612.5" is longer, so the prefix becomes "…3.612." and
            // matches.
            int length = SysObjectID.Length;
            if (SysObjectID.StartsWith(Extend("1.3.6.1.4.1.9.12.3.1.3.612", length))
                || SysObjectID.StartsWith(Extend("1.3.6.1.4.1.9.12.3.1.3.777", length))
                || SysObjectID.StartsWith(Extend("1.3.6.1.4.1.9.12.3.1.3.932", length))
                || SysObjectID.StartsWith(Extend("1.3.6.1.4.1.9.12.3.1.3.798", length))
                || SysObjectID.StartsWith(Extend("1.3.6.1.4.1.9.12.3.1.3.720", length))
                || SysObjectID.StartsWith(Extend("1.3.6.1.4.1.9.12.3.1.3.719", length))
                || SysObjectID.StartsWith(Extend("1.3.6.1.4.1.9.12.3.1.3.903", length))
                || SysObjectID.StartsWith(Extend("1.3.6.1.4.1.9.12.3.1.3.930", length))
                || SysObjectID.StartsWith(Extend("1.3.6.1.4.1.9.12.3.1.3.840", length)))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Null and empty both throw ArgumentNullException. The final StartsWith clauses make the
        /// result true for any ID beginning with "1.3.6.1.4.1.25506.1." or "1.3.6.1.4.1.2011.". So
        /// an ID such as "1.3.6.1.4.1.25506.1.188" also passes IsH3cGen2, and callers testing both
        /// must choose the order.
        /// </summary>
        public static bool IsH3cGen1(string sysObjectID)
        {
            if (string.IsNullOrEmpty(sysObjectID))
                throw new ArgumentNullException("sysObjectID");

            return sysObjectID.Equals("1.3.6.1.4.1.25506.1.246") ||
                sysObjectID.Equals("1.3.6.1.4.1.25506.1.297") || 
                sysObjectID.Equals("1.3.6.1.4.1.25506.1.38") || 
                sysObjectID.Equals("1.3.6.1.4.1.25506.1.33") || 
                sysObjectID.Equals("1.3.6.1.4.1.25506.1.37") || 
                sysObjectID.Equals("1.3.6.1.4.1.25506.1.160") || 
                sysObjectID.Equals("1.3.6.1.4.1.25506.1.31") || 
                sysObjectID.Equals("1.3.6.1.4.1.25506.1.1") || 
                sysObjectID.Equals("1.3.6.1.4.1.25506.1.5") || 
                sysObjectID.Equals("1.3.6.1.4.1.25506.1.9") || 
                sysObjectID.Equals("1.3.6.1.4.1.25506.1.12") || 
                sysObjectID.Equals("1.3.6.1.4.1.25506.1.42") || 
                sysObjectID.Equals("1.3.6.1.4.1.25506.1.43") || 
                sysObjectID.Equals("1.3.6.1.4.1.25506.1.335") || 
                sysObjectID.Equals("1.3.6.1.4.1.25506.1.341") || 
                sysObjectID.Equals("1.3.6.1.4.1.25506.1.208") || 
                sysObjectID.Equals("1.3.6.1.4.1.25506.1.209") ||
                sysObjectID.Equals("1.3.6.1.4.1.25506.1.55") ||
                sysObjectID.Equals("1.3.6.1.4.1.25506.1.388") ||
                sysObjectID.Equals("1.3.6.1.4.1.25506.1.149") ||
                sysObjectID.Equals("1.3.6.1.4.1.25506.1.389") ||
                sysObjectID.Equals("1.3.6.1.4.1.25506.1.182") ||
                sysObjectID.Equals("1.3.6.1.4.1.25506.1.151") || //S6224l-HI
                sysObjectID.Equals("1.3.6.1.4.1.25506.1.391") || //S7503E-X
                sysObjectID.Equals("1.3.6.1.4.1.25506.1.392") || //S7503E
                sysObjectID.StartsWith("1.3.6.1.4.1.25506.1.") ||
                sysObjectID.StartsWith("1.3.6.1.4.1.2011.");
        }

        /// <summary>
        /// Exact ordinal matches only, with no prefix clause, so a longer ID such as
        /// "1.3.6.1.4.1.25506.1.188.1" returns false.
        /// </summary>
        public static bool IsH3cGen2(string sysObjectID)
        {
            if (string.IsNullOrEmpty(sysObjectID))
                throw new ArgumentNullException("sysObjectID");

            return sysObjectID.Equals("1.3.6.1.4.1.25506.1.188")
                || sysObjectID.Equals("1.3.6.1.4.1.25506.1.354")
                || sysObjectID.Equals("1.3.6.1.4.1.25506.1.420")
                || sysObjectID.Equals("1.3.6.1.4.1.25506.1.73")
                || sysObjectID.Equals("1.3.6.1.4.1.25506.1.261")
                || sysObjectID.Equals("1.3.6.1.4.1.25506.1.232")
                || sysObjectID.Equals("1.3.6.1.4.1.25506.1.76")
                || sysObjectID.Equals("1.3.6.1.4.1.25506.1.398"); // S5560X-54C-HI
        }

        /// <summary>
        /// Has no argument check, unlike the two methods above: null throws NullReferenceException
        /// and an empty string returns false.
        /// </summary>
        public static bool IsH3cLegacy(string sysObjectID)
        {
            return sysObjectID.StartsWith("1.3.6.1.4.1.25506.1.")
                || sysObjectID.StartsWith("1.3.6.1.4.1.2011.");
        }

        /// <summary>
        /// Returns oid unchanged when the input is no longer than it.
        /// </summary>
        private static String Extend(String oid, int length)
        {
            if (oid.Length < length)
                return oid + ".";
            else
                return oid;
        }

        /// <summary>
        /// Returns a parent oid of given oid.
        /// i.e. Parent of "1.1.1" is "1.1".
        /// </summary>
        /// <param name="oid">Queried oid.</param>
        /// <returns>Oid of a parent.</returns>
        public static string GetOidParent(string oid)
        {
            // Null or empty input returns null. "1.1.1" splits into three values, and dropping one
            // gives "1.1". "1.1.1." splits into four, the last empty, and dropping two also gives
            // "1.1". A single component such as "5" or "5." leaves nothing, so the result is null.
            string parentOid = null;

            if (!String.IsNullOrEmpty(oid))
            {
                bool ending = oid.EndsWith(".");

                //Split the oid string as an array of values with '.' sign as separator.
                //Omit last value.
                int shorten = 1;

                //Oid is ending with '.'. remove last two values - last and null value.
                if (ending)
                    shorten++;

                var values = oid.Split(new[] {'.'});

                if (values != null && values.Length > shorten)
                {
                    parentOid = String.Join(".", values, 0, values.Length - shorten);
                }
            }
            return parentOid;
        }
    }
}
