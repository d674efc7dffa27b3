/*
 * Keeps one process-wide map from entity type names to net object prefixes, filled once from the
 * Orion.NetObjectTypes query when the type is first used, and answers lookups in both directions
 * from that map.
 */
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Common.Swis;
using ValteMex.Orion.Web.Platform.Converters.Interfaces;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;

namespace ValteMex.Orion.Web.Platform.Converters
{
    public class EntityAbbreviationLookup : IEntityAbbreviationLookup
    {
        private static readonly IDictionary<string, string> _swisCache = new ConcurrentDictionary<string, string>();

        /// <summary>
        /// The static constructor runs once per AppDomain; if the query throws, every later use of
        /// this type fails with a type initialization error.
        /// </summary>
        static EntityAbbreviationLookup()
        {
            string query = @"SELECT EntityType, Prefix
                         FROM Orion.NetObjectTypes";
            DataTable dataTable;
            using (var proxy = SwisConnectionProxyPool.GetSystemCreator().Create())
            {
                dataTable = proxy.Query(query);
            }

            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                var key = dataTable.Rows[i]["EntityType"].ToString();
                var value = dataTable.Rows[i]["Prefix"].ToString();

                // Rows with a blank type or prefix are skipped; a repeated entity type keeps the
                // last prefix read.
                if (!string.IsNullOrWhiteSpace(key) && !string.IsNullOrWhiteSpace(value))
                    _swisCache[key] = value;
            }
        }

        /// <summary>
        /// The argument is compared against prefixes by a case-sensitive linear scan over the
        /// values; if several types share a prefix, the first one enumerated wins, and null is
        /// returned when none match.
        /// </summary>
        public string GetEntityFullName(string netObjectId)
        {
            foreach (KeyValuePair<string, string> kvp in _swisCache)
            {
                if (kvp.Value != netObjectId)
                    continue;

                return kvp.Key;
            }

            return null;
        }

        /// <summary>
        /// Returns null for an unknown name; a null name throws from the dictionary lookup.
        /// </summary>
        public string GetEntityAbbreviation(string fullEntityName)
        {
            string abbreviation = null;
            _swisCache.TryGetValue(fullEntityName, out abbreviation);
            return abbreviation;
        }
    }
}
