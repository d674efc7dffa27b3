/*
 * Generic storage contract keyed by type and an optional string key. Persist returns a string,
 * Retrieve returns sequences, Remove clears a type, and GetPossibleCachePaths lists candidate
 * cache paths.
 */
using System.Collections.Generic;

namespace ValteMex.Administration.Common
{
    public interface IPersistenceProvider
    {
        string Persist<T>(T entityToPersist);
        string Persist<T>(T entityToPersist, string key);

        IEnumerable<T> Retrieve<T>();
        IEnumerable<T> Retrieve<T>(string key);

        void Remove<T>();

        IEnumerable<string> GetPossibleCachePaths<T>(string key = null);
    }
}
