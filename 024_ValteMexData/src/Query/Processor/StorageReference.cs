using ValteMex.Data.Entity.SchemaModel;
using ValteMex.Data.SWQL.AST;

using System;

namespace ValteMex.Data.Query.Processor
{
    /// <summary>
    /// Represents a reference to a storage element, like a table entitity or a subquery.
    /// </summary>
    internal sealed class StorageReference
    {
        private readonly string name;
        private readonly string alias;
        private readonly IStorageElement storage;
        private readonly EntityRef storageEntityRef;

        /// <summary>
        /// Initializes a new instance of the <see cref="StorageReference" /> class.
        /// </summary>
        /// <param name="name">The name of the storage item, i.e. the table name for an entity with this storage or the tag for a subquery.</param>
        /// <param name="alias">The alias of the storage item, i.e. the table alias name of the storage.</param>
        /// <param name="storage">The IStorageElement value this StorageReference points to.</param>
        /// <param name="storageEntityRef">The EntityRef that points to the storage item.</param>
        public StorageReference(string name, string alias, IStorageElement storage, EntityRef storageEntityRef)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            if (alias == null)
            {
                throw new ArgumentNullException("alias");
            }

            if (storage == null)
            {
                throw new ArgumentNullException("storage");
            }

            if (storageEntityRef == null)
            {
                throw new ArgumentNullException("storageEntityRef");
            }

            this.name = name;
            this.alias = alias;
            this.storage = storage;
            this.storageEntityRef = storageEntityRef;
        }

        public string Name
        {
            get
            {
                return name;
            }
        }

        public string Alias
        {
            get
            {
                return alias;
            }
        }

        public IStorageElement Storage
        {
            get
            {
                return storage;
            }
        }

        public EntityRef StorageEntityRef
        {
            get
            {
                return storageEntityRef;
            }
        }
    }
}
