/*
 * Keeps one list of objects per element type, keyed by typeof(T), so each loaded collection is
 * stored once and read back by type. Both insert overloads add only entries not already stored,
 * one using the given comparer and the other using reference equality, so repeated inserts build a
 * union. Readers get a new typed list each call, optionally filtered, and an empty list for a type
 * never inserted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.NTM.Topology.Calculation
{
    public class CalculationCollectionsStore : ICollectionsStore
    {
        private readonly Dictionary<Type, IList<object>> data;

        public CalculationCollectionsStore()
        {
            this.data = new Dictionary<Type, IList<object>>();
        }

        public void InsertDataIntoStore<T>(IList<T> collection, IEqualityComparer<T> comparer) where T : class
        {
            // An empty or null list returns before the key is created, so IsDataLoaded stays false
            // for it; the IEnumerable overload registers the type even for an empty sequence.
            if (collection == null || !collection.Any()) return;
            if (comparer == null)
            {
                InsertDataIntoStore(collection);
                return;
            }

            if (!this.data.ContainsKey(typeof (T)))
            {
                this.data.Add(typeof (T), new List<object>());
            }
            foreach (var entry in collection)
            {
                var d = this.data[typeof(T)];
                // Entries are added while looping, so duplicates within one input are dropped too:
                // inserting [a, b, a'] where a' equals a stores [a, b].
                if (!d.Any(i => comparer.Equals((T)i, entry)))
                {
                    this.data[typeof (T)].Add(entry);
                }
            }
        }
        public void InsertDataIntoStore<T>(IEnumerable<T> collection) where T : class
        {
            if (collection == null) return;
            if (!this.data.ContainsKey(typeof(T)))
            {
                this.data.Add(typeof(T), new List<object>());
            }
            foreach (T entry in collection)
            {
                var d = this.data[typeof(T)];
                // With the class constraint this == compares references, so equal-valued but
                // distinct objects are both stored.
                if (!d.Any(i =>(T)i==entry))
                {
                    this.data[typeof(T)].Add(entry);
                }
            }
        }

        public bool IsDataLoaded<T>() where T : class
        {
            return this.data.ContainsKey(typeof(T));
        }

        public System.Collections.Generic.List<T> GetCalculationData<T>() where T : class
        {
            if (!this.data.ContainsKey(typeof (T))) return new List<T>();
            return this.data[typeof(T)].Cast<T>().ToList();
        }

        public System.Collections.Generic.List<T> GetCalculationData<T>(Func<T, bool> filter) where T : class
        {
            if (!this.data.ContainsKey(typeof(T))) return new List<T>();
            // A missing type returns an empty list before the filter is ever called.
            return this.data[typeof(T)].Where(i => filter((T) i)).Cast<T>().ToList();
        }
    }
}
