/*
 * Turns a schema's parsed definitions into a resolved schema in two passes. The first pass
 * finalizes relationships, entity types and mappings in a ResolveDefinitionContext. For dynamic
 * entities it pulls column lists from schema providers created by reflection, then adds storage
 * elements and mappings for those columns. If that pass reports an error, the result carries the
 * input schema unchanged. Otherwise a new Schema is built from the context, each element is
 * resolved against it, and then computed properties, defining queries and global filtering are
 * checked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Data.Entity.Resources;
using ValteMex.Data.SWQL;
using ValteMex.Logging;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Entity.SchemaModel
{
    internal class SchemaResolver
    {
        private readonly Schema _schema;
        /// <summary>
        /// When true, any message from resolving, even a warning, makes ResolveReferences throw
        /// instead of returning a result.
        /// </summary>
        private readonly bool _strictValidation;
        /// <summary>
        /// When false, HandleDynamicEntities does nothing, so dynamic entities keep only the
        /// properties declared in the schema; the two-argument constructor sets it to true.
        /// </summary>
        private readonly bool _processDynamicEntities;

        public SchemaResolver(Schema schema, bool strictValidation)
            : this(schema, strictValidation, true)
        { }

        public SchemaResolver(Schema schema, bool strictValidation, bool processDynamicEntities)
        {
            _schema = schema;
            _strictValidation = strictValidation;
            _processDynamicEntities = processDynamicEntities;
        }

        /// <summary>
        /// Shared by every resolver instance and handed to each provider's Initialize call.
        /// </summary>
        private static readonly ISchemaFactory schemaFactory = new SchemaFactory();
        /// <summary>
        /// Cache of created schema providers keyed by provider element identity; GetProvider fills
        /// it, and both result paths hand it out, including providers made before a definition
        /// error.
        /// </summary>
        readonly Dictionary<string, ISchemaProvider> providers = new Dictionary<string, ISchemaProvider>();
        static readonly Log _log = new Log();
        /// <summary>
        /// Identities of dynamic entities whose provider columns have already been fetched,
        /// compared case-insensitively, so each entity is queried and given storage once even when
        /// reached through several inheritance paths.
        /// </summary>
        readonly HashSet<string> _dynamicEntitiesProcess = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public SchemaResolveResult Resolve()
        {
            ResolveDefinitionContext context = FinalizeDefinitions(_schema);

            // Definition errors stop the resolve here, so the result holds the input schema rather
            // than a rebuilt one, along with the providers made so far.
            if (context.HasError)
            {
                return new SchemaResolveResult(_schema, providers, context.Messages);
            }

            return ResolveReferences(context);
        }

        /// <summary>
        /// Builds a fresh Schema from the finalized context, carrying over the input's
        /// documentation, then resolves it. Messages from both passes are combined: any error, or
        /// any warning under strict validation, raises EntitySchemaLoadException carrying them all;
        /// otherwise they are returned with the result.
        /// </summary>
        private SchemaResolveResult ResolveReferences(ResolveDefinitionContext definitionContext)
        {
            var schema = new Schema(new Schema.Internal(
                    definitionContext.Providers.Values,
                    definitionContext.Entities.Values,
                    definitionContext.Relationships.Values,
                    definitionContext.StorageEntities.Values,
                    definitionContext.ProcessedMappings,
                    definitionContext.RelationshipMappings.Values,
                    definitionContext.MetadataInfo.Values
                ),
                _schema.Documentation
            );

            ResolveContext context = new ResolveContext(schema);
            Resolve(schema, context);

            // Runs after every element is resolved and uses the same context, so its messages join
            // the same list that the check below inspects.
            GlobalFilteringResolver.Resolve(schema, context);

            if (definitionContext.Messages.Count > 0 || context.Messages.Count > 0)
            {
                if (definitionContext.HasError || context.HasError || _strictValidation)
                {
                    throw new EntitySchemaLoadException(SchemaErrorStrings.ErrorResolvingEntities,
                                                        definitionContext.Messages.Concat(context.Messages));
                }
            }

            return new SchemaResolveResult(
                schema, 
                providers, 
                definitionContext.Messages.Concat(context.Messages));
        }

        /// <summary>
        /// Resolves each element kind against the shared context in a fixed order, providers first
        /// and relationship mappings last; the two entity validations run only after all six kinds
        /// are done.
        /// </summary>
        private static void Resolve(Schema schema, ResolveContext context)
        {
            schema.Providers.ForEach(p => p.Resolve(context));
            schema.Entities.ForEach(entity => entity.Resolve(context));
            schema.StorageEntities.ForEach(entity => entity.Resolve(context));
            schema.Relationships.ForEach(rel => rel.Resolve(context));
            schema.Mappings.ForEach(mapping => mapping.Resolve(context));
            schema.RelationshipMappings.ForEach(mapping => mapping.Resolve(context));

            // ensure that everything is resolved first, then validate computed properties
            schema.Entities.ForEach(entity => entity.ValidateComputedProperties(context));

            // ensure that everything is resolved, then we can validate the defining queries
            schema.Entities.ForEach(entity => entity.ValidateDefiningQuery(context));
        }

        /// <summary>
        /// Wraps the input schema's internal element in a definition context and processes it in
        /// order: relationships, entity types, dynamic entities, then entity type mappings, so the
        /// mapping step also covers mappings created for dynamic entities.
        /// </summary>
        private ResolveDefinitionContext FinalizeDefinitions(Schema schema)
        {
            ResolveDefinitionContext context = new ResolveDefinitionContext(schema.InternalSchemaElement);

            // Iterates a copy, so processing can replace entries in the context's dictionaries
            // without disturbing the loop.
            foreach (var relationship in context.Relationships.Values.ToList())
            {
                Relationship.Internal.ProcessRelationship(context, relationship);
            }

            foreach (var entity in context.Entities.Values.ToList())
            {
                EntityType.Internal.ProcessEntityType(context, entity);
            }

            HandleDynamicEntities(context);

            foreach (var mapping in context.Mappings.Values)
            {
                Mapping.EntityTypeMapping.InternalEntityTypeMapping.ProcessMapping(context, mapping);
            }

            return context;
        }

        /// <summary>
        /// A federated dynamic entity gains the properties of every entity derived from it,
        /// directly or indirectly, that it doesn't already have itself or through its base types;
        /// any other dynamic entity gets its columns from its provider, once.
        /// </summary>
        private void HandleDynamicEntities(ResolveDefinitionContext context)
        {
            if (!_processDynamicEntities)
            {
                return;
            }

            // Selected entities are copied up front because the loop body replaces entries in
            // context.Entities.
            foreach (EntityType.Internal entity in context.Entities.Values.Where(entity => entity.IsDynamic).ToList())
            {
                if (entity.Federate)
                {
                    // The exclusion set starts with the entity's own property identities, ignoring
                    // case, then CollectInheritedPropertyNames adds every inherited one.
                    var propertyIdentity = new HashSet<string>(entity.Properties.Select(p => p.Identity), StringComparer.OrdinalIgnoreCase);
                    CollectInheritedPropertyNames(context, entity, propertyIdentity);

                    var propertiesForDynamicEntities = new Dictionary<string, Property.Internal>(StringComparer.OrdinalIgnoreCase);
                    // Collected by property name, so when two derived entities define the same
                    // name, the one visited last wins.
                    GetDerivedProperties(context, entity.Identity, propertiesForDynamicEntities, propertyIdentity);
                    IEnumerable<Property.Internal> props = GetDynamicEntityColumns(propertiesForDynamicEntities);
                    // The federated entity keeps its own properties and appends copies of the
                    // derived ones.
                    var newEntityInternal = entity.Update(entity.Properties.Concat(props));
                    context.Entities[entity.Identity] = newEntityInternal;
                }
                else if (!_dynamicEntitiesProcess.Contains(entity.Identity))
                {
                    GetPropertiesForDynamicEntity(context, entity);
                }
            }

        }

        /// <summary>
        /// Fetches a dynamic entity's columns from its provider, appends them to its declared
        /// properties, replaces the entity in the context, then builds storage and mapping for it.
        /// Later calls for the same identity return the stored properties without asking the
        /// provider again.
        /// </summary>
        private IEnumerable<Property.Internal> GetPropertiesForDynamicEntity(ResolveDefinitionContext context, EntityType.Internal entity)
        {
            if (_dynamicEntitiesProcess.Contains(entity.Identity))
            {
                return context.Entities[entity.Identity].Properties;
            }
            ProviderElement.Internal providerElement;
            // Without a provider definition an error is recorded and no columns are returned, and
            // the entity is not marked as processed.
            if (!context.Providers.TryGetValue(entity.ProviderName, out providerElement))
            {
                context.AddError(
                    ErrorCode.MissingElement, 
                    SchemaErrorSeverity.Error,
                    "Missing Provider '"+entity.ProviderName+"' definition for entity '"+entity.Name+"'");
                return Enumerable.Empty<Property.Internal>();
            }

            var schemaProvider = GetProvider(providerElement);

            string entityIdentity = entity.Identity;
            // Providers are asked by the identity without a leading "Local." prefix, matched
            // ignoring case: "Local.Foo" is requested as "Foo", while the context entry stays
            // under "Local.Foo".
            if (entityIdentity.StartsWith("Local.", StringComparison.OrdinalIgnoreCase))
            {
                entityIdentity = entityIdentity.Substring("Local.".Length);
            }
            var refreshedProperties = schemaProvider.GetEntityColumns(entityIdentity).Select(p => (p as Property).InternalPropertyElement);
            var updatedEntity = entity.Update(entity.Properties.Concat(refreshedProperties));
            context.Entities[entity.Identity] = updatedEntity;
            // Storage is built from the updated entity, so the provider columns get storage
            // properties and mappings.
            CreateStorage(context, updatedEntity);
            _dynamicEntitiesProcess.Add(entity.Identity);
            return updatedEntity.Properties;
        }

        /// <summary>
        /// Turns each collected derived property into a new property element named by its
        /// dictionary key. Type, attributes, units, default, limits, values, display name,
        /// description and metadata are copied, but each copy gets a new access control from the
        /// parameterless factory call and no expression.
        /// </summary>
        private IEnumerable<Property.Internal> GetDynamicEntityColumns(Dictionary<string, Property.Internal> derivedEntitiesProperties)
        {
            return derivedEntitiesProperties.Select(derivedEntitiesProperty =>
                SchemaElementInternalFactory.PropertyElement(
                    derivedEntitiesProperty.Key,
                    derivedEntitiesProperty.Value.TypeName,
                    derivedEntitiesProperty.Value.Attributes,
                    derivedEntitiesProperty.Value.Units,
                    derivedEntitiesProperty.Value.DefaultValue,
                    derivedEntitiesProperty.Value.MinValue,
                    derivedEntitiesProperty.Value.MaxValue,
                    derivedEntitiesProperty.Value.Values,
                    derivedEntitiesProperty.Value.DisplayName,
                    derivedEntitiesProperty.Value.Description,
                    SchemaElementInternalFactory.AccessControl(),
                    derivedEntitiesProperty.Value.Metadata,
                    (ISwqlExpression)null));
        }

        /// <summary>
        /// Walks the inheritance tree below baseEntityName depth-first: each entity whose
        /// BaseTypeName matches, ignoring case, adds its properties not in exclude, then its own
        /// derived entities are visited. Dynamic derived entities are fetched from their provider
        /// first. Example: with B deriving from A and C from B, a call for A adds B's properties,
        /// then C's.
        /// </summary>
        private void GetDerivedProperties(ResolveDefinitionContext context, string baseEntityName, Dictionary<string, Property.Internal> properties, HashSet<string> exclude)
        {
            var derivedEntities = context.Entities.Values.Where(x => x.BaseTypeName != null
                                                                     && x.BaseTypeName.Equals(
                                                                         baseEntityName,
                                                                         StringComparison.OrdinalIgnoreCase)).ToList();
            foreach (var derivedEntity in derivedEntities)
            {
                if (derivedEntity.IsDynamic)
                {
                    foreach (Property.Internal prop in GetPropertiesForDynamicEntity(context, derivedEntity).Where(p=>!exclude.Contains(p.Identity)))
                    {
                        properties[prop.Name] = prop;
                    }
                }
                else
                {
                    foreach (Property.Internal prop in derivedEntity.Properties.Where(p=>!exclude.Contains(p.Identity)))
                    {
                        properties[prop.Name] = prop;
                    }
                }

                GetDerivedProperties(context, derivedEntity.Identity, properties, exclude);
            }
        }

        private void CollectInheritedPropertyNames(ResolveDefinitionContext context, EntityType.Internal entity, HashSet<string> propertyNames)
        {
            // Follows BaseTypeName up the chain, reusing the entity parameter as the cursor; the
            // walk stops at an entity with no base name or when the base isn't in the context.
            // Dynamic bases are fetched from their provider so their columns count as inherited.
            while (entity.BaseTypeName != null && context.Entities.TryGetValue(entity.BaseTypeName, out entity))
            {
                IEnumerable<Property.Internal> props = entity.IsDynamic 
                    ? GetPropertiesForDynamicEntity(context, entity)
                    : entity.Properties;
                props.ForEach(p => propertyNames.Add(p.Identity));
            }
        }

        /// <summary>
        /// Gives an entity storage columns for its plain properties: not navigation properties,
        /// with no expression and no default value, and not already mapped by any fragment of the
        /// first partition. Each such property reuses a same-identity property of the existing
        /// storage element or gets a new one, and a mapping is then made for exactly these
        /// properties.
        /// </summary>
        private void CreateStorage(ResolveDefinitionContext context, EntityType.Internal entity)
        {
            List<Property.Internal> propertyList = new List<Property.Internal>();
            List<PropertyReference.Internal> entityTypeKeysList = new List<PropertyReference.Internal>();

            Mapping.EntityTypeMapping.InternalEntityTypeMapping entityMapping;
            Mapping.MappingFragment.Internal fragment = null;
            StorageElement.Internal storageElement = null;
            
            if (context.Mappings.TryGetValue(entity.Identity, out entityMapping))
            {
                // An existing mapping decides the storage element: the one named by the first
                // fragment of its first partition.
                fragment = entityMapping.Partitions[0].Fragments[0];
                storageElement = context.StorageEntities[fragment.Identity];
            }

            foreach (var property in entity.Properties)
            {
                if (!(property is NavigationProperty.InternalNavProperty) && property.Expression == null && String.IsNullOrEmpty(property.DefaultValue))
                {
                    if (entityMapping == null || !entityMapping.Partitions[0].Fragments.Any(n => n.PropertyMappings.Any(pm => pm.Property.Equals(property.Identity, StringComparison.OrdinalIgnoreCase))))
                    {
                        if (storageElement == null || !storageElement.Properties.Any(p => p.Identity.Equals(property.Identity, StringComparison.OrdinalIgnoreCase)))
                        {
                            // New storage columns carry only the flags from
                            // GetPropertyAttributesForStorage, an access control constructed with
                            // false, and empty text fields.
                            Property.Internal p = new Property.Internal(property.Identity, property.TypeName, GetPropertyAttributesForStorage(property), new AccessControl.Internal(false), "", "", "", "", "", "", null, null);
                            propertyList.Add(p);
                        }
                        else
                        {
                            propertyList.Add(storageElement.Properties.Single(p => p.Identity.Equals(property.Identity, StringComparison.OrdinalIgnoreCase)));
                        }

                        // The key list is used only when a new storage element is created below.
                        if (property.IsKey)
                        {
                            entityTypeKeysList.Add(new PropertyReference.Internal(entity.Identity, property.Identity));
                        }
                    }
                }
            }

            if (storageElement == null)
            {
                storageElement = SchemaElementInternalFactory.StorageElement(
                    entity.Identity,
                    entity.ProviderName,
                    String.Empty,
                    propertyList,
                    new MetadataCollection(),
                    SchemaElementInternalFactory.EntityTypeKeys(entityTypeKeysList),
                    SchemaElementInternalFactory.EntityArguments(),
                    String.Empty,
                    String.Empty);
            }
            else
            {
                // Union keeps the existing storage properties and appends new ones whose identity,
                // ignoring case, isn't there yet.
                storageElement = storageElement.Update(storageElement.Properties.Union(propertyList, new PropertyIdentityComparer()));
            }

            // Stored under the storage element's identity, which for a new element is the entity
            // identity, the same name CreateMappingForEntity gives a new fragment.
            context.StorageEntities[storageElement.Identity] = storageElement;

            CreateMappingForEntity(context, entity, propertyList);
        }

        /// <summary>
        /// Copies only the Key, Utc and AutoTimeZone flags onto Default; a key property marked Utc
        /// gives Default | Key | Utc, and every other flag is dropped.
        /// </summary>
        private static PropertyAttributes GetPropertyAttributesForStorage(Property.Internal property)
        {
            PropertyAttributes attributes = PropertyAttributes.Default;

            if (property.IsKey)
            {
                attributes |= PropertyAttributes.Key;
            }

            if (property.HasFlag(PropertyAttributes.Utc))
            {
                attributes |= PropertyAttributes.Utc;
            }

            if (property.HasFlag(PropertyAttributes.AutoTimeZone))
            {
                attributes |= PropertyAttributes.AutoTimeZone;
            }

            return attributes;
        }

        /// <summary>
        /// With an existing mapping, the new property mappings are appended to the first fragment
        /// of the first partition, and the partition's other fragments follow unchanged; the
        /// rebuilt mapping holds that single partition. Without one, a mapping with one fragment
        /// named after the entity is created.
        /// </summary>
        private void CreateMappingForEntity(ResolveDefinitionContext context, EntityType.Internal entity, IList<Property.Internal> properties)
        {
            var propertyMappings = properties.Select(CreatePropertyMapping);

            Mapping.EntityTypeMapping.InternalEntityTypeMapping entityTypeMapping;

            if (context.Mappings.TryGetValue(entity.Identity, out entityTypeMapping))
            {
                var fragment = entityTypeMapping.Partitions[0].Fragments[0];
                var newFragment = fragment.Update(fragment.PropertyMappings.Concat(propertyMappings).ToList());

                var fragments = new List<Mapping.MappingFragment.Internal> { newFragment };
                fragments.AddRange(entityTypeMapping.Partitions[0].Fragments.Skip(1));

                var partition = SchemaElementInternalFactory.EntityMappingPartition(fragments);
                entityTypeMapping = SchemaElementInternalFactory.EntityTypeMapping(entity.Identity, partition);
            }
            else
            {
                var partition = SchemaElementInternalFactory
                    .EntityMappingPartition(SchemaElementInternalFactory.MappingFragment(entity.Identity, propertyMappings));

                entityTypeMapping = SchemaElementInternalFactory.EntityTypeMapping(entity.Identity, partition);
            }

            context.Mappings[entity.Identity] = entityTypeMapping;
        }

        /// <summary>
        /// Maps the property to a storage column of the same identity. A System.DateTime property
        /// with neither Utc nor AutoTimeZone gets a ToUtc transform; one flagged with either is
        /// mapped as is.
        /// </summary>
        private static Mapping.PropertyMapping.Internal CreatePropertyMapping(Property.Internal property)
        {
            Mapping.TransformElement.Internal transform = null;
            if (
                "System.DateTime".Equals(property.TypeName, StringComparison.OrdinalIgnoreCase) &&
                !property.HasFlag(PropertyAttributes.Utc) &&
                !property.HasFlag(PropertyAttributes.AutoTimeZone))
            {
                transform = SchemaElementInternalFactory.TransformElement("ToUtc");
            }

            return SchemaElementInternalFactory.PropertyMapping(property.Identity, property.Identity, transform);
        }

        /// <summary>
        /// Helper to get or make the schema provider
        /// </summary>
        private ISchemaProvider GetProvider(ProviderElement.Internal providerElement)
        {
            ISchemaProvider schemaProvider;
            // Looked up by provider identity, so entities sharing a provider use one instance.
            if (!providers.TryGetValue(providerElement.Identity, out schemaProvider))
            {
                schemaProvider = MakeSchemaProvider(providerElement);
                providers.Add(providerElement.Identity, schemaProvider);
            }

            return schemaProvider;
        }

        /// <summary>
        /// helper function to finish preparing the schema provider
        /// </summary>
        private ISchemaProvider MakeSchemaProvider(ProviderElement.Internal providerElement)
        {
            _log.DebugFormat("Making schema provider: {0}", providerElement.TypeName);
            // Type.GetType with throwOnError set throws when the type name can't be loaded, and a
            // type that loads but doesn't implement ISchemaProvider yields null through the as
            // cast.
            ISchemaProvider schemaProvider = Activator.CreateInstance(Type.GetType(providerElement.TypeName, true)) as ISchemaProvider;
            if (schemaProvider == null)
            {
                throw new InvalidOperationException(string.Format("Error creating an instance of provider [{0}]", providerElement.TypeName));
            }
            // The provider receives the shared factory plus the element's settings and functions
            // converted to dictionaries, before GetProvider caches it.
            schemaProvider.Initialize(schemaFactory, providerElement.Settings.ToDictionary(null), providerElement.Functions.ToDictionary(null));
            return schemaProvider;
        }

        /// <summary>
        /// Compares items by a string taken from each one, using the given string comparer for both
        /// Equals and GetHashCode so the two stay consistent; the protected constructor rejects
        /// null arguments and limits use to subclasses.
        /// </summary>
        private class StringPropertyComparer<T> : IEqualityComparer<T>
        {
            readonly Func<T, string> getter;
            readonly IEqualityComparer<string> stringComparer;

            protected StringPropertyComparer(Func<T, string> getter, IEqualityComparer<string> stringComparer)
            {
                if (getter == null)
                {
                    throw new ArgumentNullException("getter");
                }
                if (stringComparer == null)
                {
                    throw new ArgumentNullException("stringComparer");
                }
                this.getter = getter;
                this.stringComparer = stringComparer;
            }

            public bool Equals(T x, T y)
            {
                return stringComparer.Equals(getter(x), getter(y));
            }

            public int GetHashCode(T obj)
            {
                return stringComparer.GetHashCode(getter(obj));
            }
        }

        /// <summary>
        /// Treats properties as equal when their identities match ignoring case; CreateStorage's
        /// Union uses it.
        /// </summary>
        private class PropertyIdentityComparer : StringPropertyComparer<Property.Internal>
        {
            public PropertyIdentityComparer()
                : base(p => p.Identity, StringComparer.OrdinalIgnoreCase)
            {
            }
        }
    }
}
