/*
 * Answers whether an entity name exists by checking a case-insensitive set of all entity full
 * names and aliases read from Metadata.Entity. RefreshFunc builds the set, which is held in a
 * CacheWithExpiration with the interval given to the constructor. Lookups therefore read the
 * cached set instead of querying each time.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ValteMex.Orion.Core.Common.Internals;

namespace ValteMex.Orion.Core.Common.EntityManager
{
    internal sealed class CachedEntityManager : IEntityManager
    {
        private readonly CacheWithExpiration<HashSet<string>> cache;

        public CachedEntityManager(int cacheIntervalInSeconds)
        {
            cache = new CacheWithExpiration<HashSet<string>>(cacheIntervalInSeconds, RefreshFunc);
        }

        public bool IsThereEntity(string entityName)
        {
            return cache.Get().Contains(entityName);
        }

        private static HashSet<string> RefreshFunc()
        {
            // OrdinalIgnoreCase lets names that differ only in case match, and repeated names or
            // aliases collapse into one entry.
            return new HashSet<string>(ReadEntityNames(), StringComparer.OrdinalIgnoreCase);
        }

        private static IEnumerable<string> ReadEntityNames()
        {
            DataTable table = new DataTable();
            using (global::ValteMex.InformationService.InformationServiceClient.InformationServiceConnection connection = InformationServiceConnectionProvider.CreateSystemConnectionV3())
            using (global::ValteMex.InformationService.InformationServiceClient.InformationServiceCommand cmd = new global::ValteMex.InformationService.InformationServiceClient.InformationServiceCommand("SELECT FullName, Aliases FROM Metadata.Entity", connection))
            using (global::ValteMex.InformationService.InformationServiceClient.InformationServiceDataAdapter adapter = new global::ValteMex.InformationService.InformationServiceClient.InformationServiceDataAdapter(cmd))
            {
                // The whole result is loaded before the connection is disposed, so the rows below
                // are read without an open connection.
                adapter.Fill(table);
            }

            foreach (DataRow row in table.AsEnumerable())
            {
                string entityName = row.Field<string>(0);
                yield return entityName;

                // Aliases are yielded only when the column holds a string array, and a null or any
                // other value adds nothing.
                if (row[1] is string[] aliases)
                {
                    foreach (string alias in aliases)
                    {
                        yield return alias;
                    }
                }
            }
        }
    }
}
