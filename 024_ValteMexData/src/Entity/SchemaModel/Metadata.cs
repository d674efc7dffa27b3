/*
 * Holds one metadata key/value pair, with both strings passed through StringTable.Get. It also
 * carries a flag telling whether the entry was inherited and a settable Type that governs further
 * inheritance.
 */
using System;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Entity.SchemaModel
{
    internal class Metadata : IMetadata
    {
        private readonly string _key;
        private readonly string _value;

        public Metadata(String key, String value, Boolean isInherited)
        {
            _key = StringTable.Get(key);
            _value = StringTable.Get(value);
            IsInherited = isInherited;
        }

        public String Key
        {
            get { return _key; }
        }

        public String Value
        {
            get { return _value; }
        }

        public bool IsInherited { get; private set; }

        /// <summary>
        /// The constructor leaves Type null. MetadataCollection.InheritFrom copies only entries
        /// whose Type is set and inheritable.
        /// </summary>
        public IMetadataInfo Type { get; set; }

    }
}
