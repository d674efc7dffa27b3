/*
 * Holds IMetadata items in a keyed collection, using each item's Key property as its lookup key.
 */
using System;
using System.Collections.ObjectModel;


namespace ValteMex.Data.Entity.SchemaModel
{
    #region Metadata Collection

    /// <summary>
    /// Collection of Metadata, mapped by key.
    /// </summary>
    public class MetaDataCollection : KeyedCollection<string, IMetadata>
    {
        #region Constructor(s)

        /// <summary>
        /// Keys compare ordinally and ignore case, so 'Name' and 'NAME' map to the same entry, and
        /// adding both throws.
        /// </summary>
        public MetaDataCollection()
            : base(StringComparer.OrdinalIgnoreCase)
        { }

        #endregion

        #region Retrieval

        protected override string GetKeyForItem(IMetadata item)
        {
            return item.Key;
        }

        #endregion
    }

    #endregion

}
