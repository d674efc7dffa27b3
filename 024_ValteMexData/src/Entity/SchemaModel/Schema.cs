/*
 * Holds a loaded entity schema as the root element. The constructor turns each list in
 * Schema.Internal into outer elements parented to this schema and indexes them, adding a
 * case-insensitive alias index for entity types and a metadata index keyed by target and property
 * name. The Get methods look items up by name, and each rejects null or empty names before
 * searching. Resolve runs a SchemaResolver once per instance to bind cross-references, while
 * merging and serialization are handed to SchemaMerger and SchemaSerializer. The ISchema members
 * are explicit implementations that forward to the typed ones.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using ValteMex.Data.Entity.Mapping;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Entity.SchemaModel
{
    internal class Schema : SchemaElement, ISchema
    {
        private readonly SchemaElementDictionary<EntityType> entities;
        /// <summary>
        /// Case-insensitive index from alias to entity type, searched by GetEntity only after the
        /// identity lookup fails.
        /// </summary>
        private readonly IDictionary<string, EntityType> entitiesByAlias;
        private readonly SchemaElementDictionary<Relationship> relationships;
        private readonly SchemaElementDictionary<ValteMex.Data.Entity.Mapping.EntityTypeMapping> mappings;
        private readonly SchemaElementDictionary<RelationshipMapping> relationshipMappings;
        private readonly SchemaElementDictionary<StorageElement> storageEntities;
        private readonly SchemaElementDictionary<ProviderElement> providers;
        private readonly SchemaElementDictionary<MetadataInfo> metadataInfo;
        /// <summary>
        /// Index keyed by the pair of a MetadataInfo's Target and PropertyName, used by
        /// GetMetadataInfo.
        /// </summary>
        private readonly IDictionary<Tuple<MetadataTargetType, string>, MetadataInfo> metadataInfoByTargetAndProperty;
        /// <summary>
        /// Set once Resolve(bool, bool) completes, so a second resolve throws.
        /// </summary>
        private bool resolved;

        /// <summary>
        /// Builds from the internal element that SchemaElementInternalFactory.Schema returns, with
        /// default documentation.
        /// </summary>
        public Schema() : this (SchemaElementInternalFactory.Schema())
        {
        }

        public Schema(Schema.Internal internalElement, SchemaDocumentation documentation = null)
            : base(null, internalElement)
        {

            this.providers = InternalSchemaElement.Providers.ToDictionary(this);
            this.entities = new SchemaElementDictionary<EntityType>();
            this.entitiesByAlias = new Dictionary<string, EntityType>(StringComparer.OrdinalIgnoreCase);
            // Each entity is wrapped with this schema as its parent, then registered under its
            // identity and under each of its aliases.
            foreach (var entity in InternalSchemaElement.Entities.Select(e => e.GetOuterSchemaElement(this)))
            {
                this.entities.Add(entity);

                foreach (var alias in entity.GetEntityAliases())
                {
                    // Dictionary.Add throws ArgumentException when two entities declare the same
                    // alias, ignoring case, so such a schema cannot be constructed.
                    this.entitiesByAlias.Add(alias.Name, entity);
                }
                
            }
            this.storageEntities = InternalSchemaElement.StorageElements.ToDictionary(this);
            this.mappings = InternalSchemaElement.Mappings.ToDictionary(this);
            this.relationships = InternalSchemaElement.Relationships.ToDictionary(this);
            // Relationship mappings are wrapped one by one and cast to RelationshipMapping,
            // instead of going through ToDictionary(this) like the other lists.
            this.relationshipMappings = new SchemaElementDictionary<RelationshipMapping>(InternalSchemaElement.RelationshipMappings.Select(m => (RelationshipMapping)m.GetOuterSchemaElement(this)));
            this.metadataInfo = InternalSchemaElement.MetadataInfo.ToDictionary(this);
            // Built from the already wrapped metadataInfo. No comparer is supplied, so the
            // property name in the key is compared by Tuple's default equality rather than
            // ignoring case as entity aliases do.
            this.metadataInfoByTargetAndProperty = metadataInfo.ToDictionary(n => new Tuple<MetadataTargetType, string>(n.Target, n.PropertyName));
            // Recorded in UTC at construction; a merge or resolve does not change it.
            this.LoadTime = DateTime.UtcNow;
            // A null argument becomes an empty SchemaDocumentation, so Documentation is never
            // null.
            this.Documentation = documentation == null ? new SchemaDocumentation() : documentation;
        }


        ISchemaElementLookup<IEntityType> ISchema.Entities { get { return Entities; } }
        public ISchemaElementLookup<EntityType> Entities { get { return entities; } }

        ISchemaElementLookup<IRelationship> ISchema.Relationships { get { return Relationships; } }
        public ISchemaElementLookup<Relationship> Relationships { get { return relationships; } }

        ISchemaElementLookup<IEntityTypeMapping> ISchema.Mappings { get { return Mappings; } }
        public ISchemaElementLookup<ValteMex.Data.Entity.Mapping.EntityTypeMapping> Mappings { get { return mappings; } }

        ISchemaElementLookup<IRelationshipMapping> ISchema.RelationshipMappings { get { return RelationshipMappings; } }
        public ISchemaElementLookup<RelationshipMapping> RelationshipMappings { get { return relationshipMappings; } }
                
        ISchemaElementLookup<IStorageElement> ISchema.StorageEntities { get { return StorageEntities; } }
        public ISchemaElementLookup<StorageElement> StorageEntities { get { return storageEntities; } }

        ISchemaElementLookup<IProviderElement> ISchema.Providers { get { return Providers; } }
        internal ISchemaElementLookup<ProviderElement> Providers { get { return providers; } }

        ISchemaElementLookup<IMetadataInfo> ISchema.MetadataInfo { get { return MetadataInfo; } }
        
        public DateTime LoadTime { get; private set; }

        /// <summary>
        /// Returns the Schema loaded documentation data.
        /// </summary>
        public SchemaDocumentation Documentation { get; }

        public ISchemaElementLookup<MetadataInfo> MetadataInfo { get { return this.metadataInfo; } }

        /// <summary>
        /// Merges model <seealso cref="SchemaDocumentation"/> into this schema.
        /// Its an error to merge in documentation that does not correspond to the items in this schema.
        /// </summary>
        /// <param name="documentation"></param>
        public ISchema MergeDocumentation(IEnumerable<SchemaDocumentation> documentation)
        {
            return SchemaMerger.Merge(this, documentation);
        }

        /// <summary>
        /// Serializes this schema to XML.
        /// Note: Some information will be lost in the serialization round trip (such as schemaId's).
        /// </summary>
        /// <param name="stream"></param>
        public void Serialize(Stream stream)
        {
            ArgumentCheck.NotNull(stream, "stream");
            // The stream is checked before SchemaSerializer writes to it.
            SchemaSerializer.Serialize(this, stream);
        }

        ISchema ISchema.MergeSchema(ISchema schema)
        {
            // Only a Schema can be merged; any other ISchema implementation makes the cast throw
            // InvalidCastException.
            return MergeSchema((Schema)schema);
        }

        public Schema MergeSchema(Schema schema)
        {
            ArgumentCheck.NotNull(schema, "schema");
            return SchemaMerger.Merge(this, schema);
        }

        internal SchemaResolveResult Resolve()
        {
            // Uses non-strict validation and processes dynamic entities.
            return Resolve(false, true);
        }
        
        internal SchemaResolveResult Resolve(bool strictValidation, bool processDynamicEntities)
        {
            if(resolved)
            {
                throw new InvalidOperationException("Schema has already been resolved.");
            }
            var resolver = new SchemaResolver(this, strictValidation, processDynamicEntities);
            var result = resolver.Resolve();
            // The flag is set only after resolver.Resolve returns. If resolution throws, resolved
            // stays false and Resolve can be called again.
            resolved = true;
            return result;
        }

        internal override void Resolve(ResolveContext context)
        {
            // The schema is the root, so it is never resolved through a parent's ResolveContext;
            // callers must use Resolve() or Resolve(bool, bool).
            throw new InvalidOperationException("This method should be called directly.  Use Resolve()");
        }

        bool ISchema.GetRelationship(string relationshipName, out IRelationship relationship)
        {
            // The explicit interface versions go through a typed local because a C# out argument
            // must match the parameter type exactly.
            Relationship rel;
            var found = GetRelationship(relationshipName, out rel);
            relationship = rel;
            return found;
        }

        public bool GetRelationship(string relationshipName, out Relationship relationship)
        {
            // Null or empty names are rejected by ArgumentCheck rather than returning false.
            ArgumentCheck.NotNullOrEmpty(relationshipName, "relationshipName");
            return relationships.TryGetValue(relationshipName, out relationship);
        }

        bool ISchema.GetEntity(string entity, out IEntityType type)
        {
            EntityType t;
            var found =  GetEntity(entity, out t);
            type = t;
            return found;
        }

        public bool GetEntity(string entity, out EntityType type)
        {
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }
            if(entity.Length == 0)
            {
                throw new ArgumentException("entity name is empty");
            }
            // Searches identities first, then aliases. For example, if an entity has alias Foo,
            // GetEntity("foo") fails the identity lookup and then succeeds through the
            // case-insensitive alias index.
            return this.entities.TryGetValue(entity, out type) || this.entitiesByAlias.TryGetValue(entity, out type);
        }

        bool ISchema.GetStorageEntity(string entity, out IStorageElement storageElement)
        {
            StorageElement stor;
            var found = GetStorageEntity(entity, out stor);
            storageElement = stor;
            return found;
        }

        public bool GetStorageEntity(string entity, out StorageElement type)
        {
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }
            if (entity.Length == 0)
            {
                throw new ArgumentException("entity name is empty");
            }
            // Only storage element identities are searched; entity aliases play no part here.
            return this.storageEntities.TryGetValue(entity, out type);
        }

        bool ISchema.GetProperty(string entity, string propertyName, out IProperty property)
        {
            Property prop;
            var found = GetProperty(entity, propertyName, out prop);
            property = prop;
            return found;
        }

        public bool GetProperty(string entity, string propertyName, out Property property)
        {
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }
            if (entity.Length == 0)
            {
                throw new ArgumentException("entity name is empty", "entity");
            }
            if (propertyName == null)
            {
                throw new ArgumentNullException("propertyName");
            }
            if (propertyName.Length == 0)
            {
                throw new ArgumentException("property name is empty", "propertyName");
            }
            property = null;
            EntityType type;
            if (GetEntity(entity, out type))
            {
                // Returns false both when the entity is unknown (by identity or alias) and when
                // its GetProperty returns null.
                property = type.GetProperty(propertyName, true);
            }
            return property != null;
        }

        bool ISchema.GetEntityMapping(string entity, out IEntityTypeMapping mapping)
        {
            EntityTypeMapping map;
            var found = GetEntityMapping(entity, out map);
            mapping = map;
            return found;
        }

        public bool GetEntityMapping(string entity, out EntityTypeMapping mapping)
        {
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }
            if (entity.Length == 0)
            {
                throw new ArgumentException("entity name is empty", "entity");
            }
            // Keyed by entity name in the mappings dictionary only; an entity alias finds no
            // mapping here.
            return mappings.TryGetValue(entity, out mapping);
        }

        bool ISchema.GetRelationshipMapping(string relationshipName, out IRelationshipMapping mapping)
        {
            RelationshipMapping map;
            var found = GetRelationshipMapping(relationshipName, out map);
            mapping = map;
            return found;
        }

        public bool GetRelationshipMapping(string relationshipName, out RelationshipMapping mapping)
        {
            ArgumentCheck.NotNullOrEmpty(relationshipName, "relationshipName");
            return this.relationshipMappings.TryGetValue(relationshipName, out mapping);
        }

        bool ISchema.GetMetadataInfo(MetadataTargetType target, string propertyName, out IMetadataInfo metadataInfo)
        {
            MetadataInfo info;
            var found = GetMetadataInfo(target, propertyName, out info);
            metadataInfo = info;
            return found;
        }

        public bool GetMetadataInfo(MetadataTargetType target, string propertyName, out MetadataInfo metadataInfo)
        {
            ArgumentCheck.NotNullOrEmpty(propertyName, "propertyName");
            // Both parts of the key must match an indexed MetadataInfo for the lookup to succeed.
            return this.metadataInfoByTargetAndProperty.TryGetValue(new Tuple<MetadataTargetType,string>(target, propertyName), out metadataInfo);
        }


        #region SchemaElement

        internal override void Accept(SchemaElementVisitor visitor)
        {
            visitor.Visit(this);
        }

        internal override TResult Accept<TResult>(SchemaElementVisitor<TResult> visitor)
        {
            return visitor.Visit(this);
        }

        #endregion

        #region Internal

        /// <summary>
        /// Holds the parsed schema parts as lists; the outer Schema constructor reads them to build
        /// its dictionaries, and ResolveDefinitionContext copies them by identity.
        /// </summary>
        internal class Internal : Internal<Schema>
        {
            private readonly SchemaElementListInternal<EntityType.Internal> entities;
            private readonly SchemaElementListInternal<Relationship.Internal> relationships;
            private readonly SchemaElementListInternal<EntityTypeMapping.InternalEntityTypeMapping> mappings;
            private readonly SchemaElementListInternal<RelationshipMapping.Internal> relationshipMappings;
            private readonly SchemaElementListInternal<StorageElement.Internal> storageEntities;
            private readonly SchemaElementListInternal<ProviderElement.Internal> providers;
            private readonly SchemaElementListInternal<MetadataInfo.Internal> metadataInfo;

            internal Internal(IEnumerable<ProviderElement.Internal> providers,
                              IEnumerable<EntityType.Internal> entities,
                              IEnumerable<Relationship.Internal> relationships,
                              IEnumerable<StorageElement.Internal> storageEntities,
                              IEnumerable<EntityTypeMapping.InternalEntityTypeMapping> mappings,
                              IEnumerable<RelationshipMapping.Internal> relationshipMappings,
                              IEnumerable<MetadataInfo.Internal> metadataInfo)
            {
                this.providers = new SchemaElementListInternal<ProviderElement.Internal>(providers);
                this.entities = new SchemaElementListInternal<EntityType.Internal>(entities);
                this.storageEntities = new SchemaElementListInternal<StorageElement.Internal>(storageEntities);
                this.relationships = new SchemaElementListInternal<Relationship.Internal>(relationships);
                this.mappings = new SchemaElementListInternal<EntityTypeMapping.InternalEntityTypeMapping>(mappings);
                this.relationshipMappings = new SchemaElementListInternal<RelationshipMapping.Internal>(relationshipMappings);
                this.metadataInfo = new SchemaElementListInternal<MetadataInfo.Internal>(metadataInfo);
            }

            public SchemaElementListInternal<ProviderElement.Internal> Providers { get { return providers; } }

            public SchemaElementListInternal<EntityType.Internal> Entities { get { return entities; } }
            public SchemaElementListInternal<Relationship.Internal> Relationships { get { return relationships; } }
            public SchemaElementListInternal<StorageElement.Internal> StorageElements { get { return storageEntities; } }
            public SchemaElementListInternal<EntityTypeMapping.InternalEntityTypeMapping> Mappings { get { return mappings; } }
            public SchemaElementListInternal<RelationshipMapping.Internal> RelationshipMappings { get { return relationshipMappings; } }

            public SchemaElementListInternal<MetadataInfo.Internal> MetadataInfo { get { return metadataInfo; } }

            internal override Schema GetOuterSchemaElement(SchemaElement parent)
            {
                // The parent is ignored because a schema is always a root; the result gets default
                // documentation.
                return new Schema(this);
            }
        }

        /// <summary>
        /// Casts the base InternalElement, which the constructors always set from a
        /// Schema.Internal.
        /// </summary>
        internal Schema.Internal InternalSchemaElement { get { return (Schema.Internal)InternalElement; } }

        #endregion
    }
}
