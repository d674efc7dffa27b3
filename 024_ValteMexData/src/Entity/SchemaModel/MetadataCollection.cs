/*
 * A keyed collection of metadata entries, keyed by each entry's Key and exposed read-only through
 * IMap. Entries can come from a key/value dictionary, from XML attributes through
 * ReadMetadataAttributes, or from a parent collection through InheritFrom, which adds only keys
 * this collection lacks.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Linq;

namespace ValteMex.Data.Entity.SchemaModel
{
    internal class MetadataCollection : KeyedCollection<string, Metadata>, IMap<string, IMetadata 
    >
    {
        /// <summary>
        /// Keys are compared ordinally and ignore case, so "Label" and "label" are the same key,
        /// and adding both throws the duplicate-key exception of KeyedCollection.
        /// </summary>
        public MetadataCollection() : base(StringComparer.OrdinalIgnoreCase)
        {
        }

        public MetadataCollection(IEnumerable<KeyValuePair<string, string>> dictionary) : this()
        {
            foreach (var keyValuePair in dictionary)
                Add(new Metadata(keyValuePair.Key, keyValuePair.Value, false));
        }

        protected override string GetKeyForItem(Metadata item)
        {
            return item.Key;
        }

        bool IMap<string, IMetadata>.ContainsKey(string key)
        {
            return this.Contains(key);
        }

        IMetadata IMap<string, IMetadata>.this[string key]
        {
            get { return this[key]; }
        }

        IEnumerator<IMetadata> IEnumerable<IMetadata>.GetEnumerator()
        {
            return GetEnumerator();
        }

        internal static void ReadMetadataAttributes(XElement element, MetadataCollection metaData, ICollection<string> skipAttributes)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            if (metaData == null)
            {
                throw new ArgumentNullException("metaData");
            }

            // Each attribute becomes a non-inherited entry named by its local name, so namespace
            // prefixes are dropped. A null skip list keeps every attribute.
            foreach (var attr in element.Attributes())
            {
                if (skipAttributes == null || !skipAttributes.Contains(attr.Name.LocalName))
                {
                    metaData.Add(new Metadata(attr.Name.LocalName, attr.Value, false));
                }
            }
        }

        internal void InheritFrom(MetadataCollection parent)
        {
            foreach (var parentAttr in parent)
            {
                // Local keys win over the parent's. A copied entry keeps the parent's Type, so it
                // can be inherited again further down a chain. For example, a parent entry
                // "format" with an inheritable Type is added here with IsInherited true when this
                // collection has no "format".
                if (parentAttr.Type != null && parentAttr.Type.IsInheritable && !this.Contains(parentAttr.Key))
                {
                    this.Add(new Metadata(parentAttr.Key, parentAttr.Value, true)
                    {
                        Type = parentAttr.Type
                    });
                }
            }
        }
    }
}
