using System;
using System.Collections;

namespace Microsoft.Web.Services3.Security {
    //
    // An MRU Hashtable, similar HashTable but with 
    // a bounded size.  When reaching its limit, it 
    // kicks out the least recently used item.
    //
    // This class is NOT thread safe.  User is responsible for
    // synchronizing access to it.
    //
    internal class MRUHashtable {
        /// <summary>
        /// Upper bound that Add enforces by evicting first; the indexer setter adds entries without
        /// checking it.
        /// </summary>
        int _capacity;
        /// <summary>
        /// Maps each key to its last access time in UTC; it is meant to hold exactly the same keys
        /// as _mruItemTable.
        /// </summary>
        Hashtable _timeTable;
        Hashtable _mruItemTable; 


        public MRUHashtable(int capacity)
        {
            _capacity = capacity;
            _timeTable = new Hashtable(capacity);
            _mruItemTable = new Hashtable(capacity);
        }

        public object this[object key] { 
            get {
                UpdateAccessTime(key);
                return _mruItemTable[key];
            }
            set {
                // A new key gets its first timestamp and an existing key has its timestamp
                // refreshed, so a write counts as a use.
                if (_mruItemTable[key] == null)
                {
                    _timeTable.Add(key, DateTime.UtcNow);
                }
                else
                {
                    _timeTable[key] = DateTime.UtcNow;
                }
                _mruItemTable[key] = value;
            }
        }

        //
        // Removes the oldest item from the hash table if it 
        // it is full and creates a room for the new item
        //
        // Returns the key if a entry is removed from the hashtable
        //    
        public object Add(object key, object value) {
            object removal = null;
            // Evicting before inserting keeps Count at or below capacity after Add. A duplicate
            // key still throws from Hashtable.Add, after the eviction has already happened.
            if (Count >= _capacity) {
                removal = KickOutMRUItem();
            } 
            _timeTable.Add(key, DateTime.UtcNow);
            _mruItemTable.Add(key, value);
            return removal;
        }
        public void Clear() {
            _timeTable.Clear();
            _mruItemTable.Clear();
        }
        public bool Contains(object key) {
            UpdateAccessTime(key);
            return _mruItemTable.Contains(key); 
        }
        public int Count {
            get { return _mruItemTable.Count; }
        }
        public IEnumerator GetEnumerator() {
            return _mruItemTable.GetEnumerator();
        }

        /// <summary>
        /// Linear scan over every key, so each eviction costs O(n). Returns the evicted key, or
        /// null when the table is empty.
        /// </summary>
        object KickOutMRUItem()
        {
            object mruItem = null;
            DateTime mruAccessTime = DateTime.MinValue;

            // iterate all items to find the least recently used item
            foreach (object item in _mruItemTable.Keys)
            {
                // The first key seeds the candidate. Later keys replace it only when strictly
                // older, so on equal times the first key enumerated is evicted.
                if (mruItem == null || (mruAccessTime.CompareTo(_timeTable[item]) > 0))
                {
                    mruItem = item;
                    mruAccessTime = (DateTime)_timeTable[item];
                }
            }

            // Remove the item from the hash table
            Remove(mruItem);

            // return the removed item 
            return mruItem;
        }

        public void Remove(object key) {
            _timeTable.Remove(key);
            _mruItemTable.Remove(key);
        }
        
        // Used to synchronize access to this object instance.
        // This object is NOT thread safe, synchronization is the responsibility of the client
        public object SyncRoot {
            get { return _mruItemTable.SyncRoot; }
        }
        public ICollection Values {
            get { return _mruItemTable.Values; }
        }

        void UpdateAccessTime(object key)
        {
            // Touches only keys that already exist, so a read of a missing key never adds a stray
            // time entry.
            if (_timeTable[key] != null) // object still exists
            {
                _timeTable[key] = DateTime.UtcNow;
            }
        }
    }
}
