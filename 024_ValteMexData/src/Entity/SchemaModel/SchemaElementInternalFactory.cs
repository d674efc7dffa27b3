/*
 * Builds the internal forms of schema and mapping elements through static methods that each create
 * one element, filling in fixed defaults where a shorter overload leaves values out. Smaller
 * results feed larger ones: settings and functions go into providers; properties, verbs, arguments
 * and access control into entity types; relationship ends into relationships; property mappings
 * into fragments, partitions and type mappings. Schema then takes these as its seven sequences.
 * The class holds no state, so calls can come in any order, as long as each part exists before the
 * element that takes it.
 */
using System.Collections.Generic;
using System.Linq;

using Schema = ValteMex.Data.Entity.SchemaModel.Schema;

namespace ValteMex.Data.Entity.SchemaModel
{
    using System;
    using ValteMex.Data.Entity.Mapping;
    using ValteMex.Data.SWQL;
    using JoinType = ValteMex.Data.Entity.Mapping.JoinType;

    
    /// <summary>
    /// An internal factory class that is used to create <see cref="SchemaElement.InternalBase"/> object instances.
    /// </summary>
    internal class SchemaElementInternalFactory
    {
        /// <summary>
        /// supportsPassthrough and inverse go straight to the constructor, unchanged.
        /// </summary>
        internal static FunctionElement.Internal FunctionElement(string name, string typeName, string returnTypeName, bool supportsPassthrough, string inverse)
        {
            return new FunctionElement.Internal(name, typeName, returnTypeName, supportsPassthrough, inverse);
        }

        internal static ProviderElement.Internal ProviderElement(string name, string typeName, IEnumerable<SettingElement.Internal> settings, IEnumerable<FunctionElement.Internal> functions)
        {
            return new ProviderElement.Internal(name, typeName, settings, functions);
        }
        
        internal static SettingElement.Internal SettingElement(string key, string value)
        {
            return new SettingElement.Internal(key, value);
        }

        /// <summary>
        /// Short form with access control disabled through AccessControl(), empty description,
        /// units, minimum and maximum, and null values and metadata. displayName and defaultValue
        /// default to empty strings.
        /// </summary>
        internal static Property.Internal PropertyElement(string name, string typeName, PropertyAttributes attributes, string displayName = "", string defaultValue = "")
        {
            return new Property.Internal(name, typeName, attributes, AccessControl(), displayName, "", String.Empty, defaultValue, "", "", null, null);
        }

        /// <summary>
        /// The constructor takes accessControl before displayName, unlike this parameter list.
        /// computedExpression is passed by the name expression, and its default is null.
        /// </summary>
        internal static Property.Internal PropertyElement(string name, string typeName, PropertyAttributes attributes, string units, string defaultValue, string minValue, string maxValue, string[] values, string displayName, string description, AccessControl.Internal accessControl, MetadataCollection metaData, ISwqlExpression computedExpression = null)
        {
            return new Property.Internal(name, typeName, attributes, accessControl, displayName, description, units, defaultValue, minValue, maxValue, values, metaData, expression: computedExpression);
        }

        /// <summary>
        /// providerName and baseTypeName swap places: the constructor takes providerName second and
        /// baseTypeName after accessControl. From obsolescenceReason on, arguments go by name, so
        /// the optional metaData, events, definingQuery and features pass through with their
        /// defaults of null, empty string, null and null.
        /// </summary>
        internal static EntityType.Internal EntityType(string typeName, string baseTypeName, string providerName, EntityAttributes attributes, string displayName, string description, string obsolescenceReason, IEnumerable<Property.Internal> properties, IEnumerable<EntityVerb.Internal> verbs, EntityArguments.Internal arguments, AccessControl.Internal accessControl, String displayNamePlural, IEnumerable<EntityTypeAlias.Internal> aliases, MetadataCollection metaData = null, string events = "", ISelectStatement definingQuery= null, IEnumerable<string> features = null)
        {
            return new EntityType.Internal(typeName, providerName, properties, verbs, arguments, accessControl, baseTypeName, displayName, description, displayNamePlural, obsolescenceReason: obsolescenceReason, attributes: attributes, aliases: aliases, metaData: metaData, events: events, definingQuery: definingQuery, features: features);
        }
        
        /// <summary>
        /// Shortest entity type with explicit attributes: an empty provider name, no verbs, a new
        /// empty EntityArguments, empty display name, description and plural, and null for the
        /// remaining positional values.
        /// </summary>
        public static EntityType.Internal EntityType(string typeName, string baseTypeName, EntityAttributes attributes, IEnumerable<Property.Internal> properties, AccessControl.Internal accessControl)
        {
            return new EntityType.Internal(typeName, string.Empty, properties, Enumerable.Empty<EntityVerb.Internal>(), new EntityArguments.Internal(), accessControl, baseTypeName, "", "", "", null, attributes, null, null);
        }

        /// <summary>
        /// Same as the overload above, with attributes fixed to EntityAttributes.Default.
        /// </summary>
        public static EntityType.Internal EntityType(string typeName, string baseTypeName, IEnumerable<Property.Internal> properties, AccessControl.Internal accessControl)
        {
            return new EntityType.Internal(typeName, string.Empty, properties, Enumerable.Empty<EntityVerb.Internal>(), new EntityArguments.Internal(), accessControl, baseTypeName, "", "", "", null, EntityAttributes.Default, null, null);
        }

        /// <summary>
        /// Always passes true in the fourth constructor position and null just before isInternal.
        /// arguments and returnType move after displayName and description.
        /// </summary>
        internal static EntityVerb.Internal EntityVerb(string name, string methodName, string codebehind, DynamicVerbArguments.Internal arguments, string returnType, AccessControl.Internal accessControl, string displayName, string description, bool isInternal = false)
        {
            return new EntityVerb.Internal(name, methodName, codebehind, true, accessControl, displayName, description, arguments, returnType, null, isInternal:isInternal);
        }


        internal static MetadataInfo.Internal MetadataInfo(MetadataTargetType target, string name, bool isLocalizable)
        {
            return new MetadataInfo.Internal(target, name, isLocalizable);
        }

        internal static MetadataInfo.Internal MetadataInfo(MetadataTargetType target, string name, string type, bool isLocalizable)
        {
            return new MetadataInfo.Internal(target, name, type, isLocalizable);
        }


        /// <summary>
        /// The constructor takes metadata before properties, the reverse of this parameter order.
        /// </summary>
        internal static StorageElement.Internal StorageElement(string typeName, string providerName, string storageType, IEnumerable<Property.Internal> properties, MetadataCollection metadata, EntityTypeKeys.Internal keys, EntityArguments.Internal arguments, string tableName, string definingQuery)
        {
            return new StorageElement.Internal(typeName, providerName, storageType, metadata, properties, keys, arguments, tableName, definingQuery);
        }

        /// <summary>
        /// Keys are property references, as PropertyReference below builds them from an entity type
        /// name and a property name.
        /// </summary>
        internal static EntityTypeKeys.Internal EntityTypeKeys(IEnumerable<PropertyReference.Internal> properties)
        {
            return new EntityTypeKeys.Internal(properties);
        }

        /// <summary>
        /// Empty argument set, the same kind the short EntityType overloads create for themselves.
        /// </summary>
        internal static EntityArguments.Internal EntityArguments()
        {
            return new EntityArguments.Internal();
        }

        internal static EntityArguments.Internal EntityArguments(IEnumerable<EntityArgument.Internal> arguments)
        {
            return new EntityArguments.Internal(arguments);
        }

        internal static EntityArgument.Internal EntityArgument(string name, string argumentType)
        {
            return new EntityArgument.Internal(name, argumentType);
        }

        internal static PropertyReference.Internal PropertyReference(string entityTypeName, string propertyName)
        {
            return new PropertyReference.Internal(entityTypeName, propertyName);
        }

        /// <summary>
        /// The call below has twelve arguments, which only the internal overload accepts, so it
        /// never calls itself. It always sets isInternal to false and leaves globalFiltering and
        /// features null.
        /// </summary>
        public static Relationship.Internal Relationship(string typeName, string baseType, RelationshipEnd.Internal source, RelationshipEnd.Internal target, AccessControl.Internal accessControl, IMap<string, IMetadata> metaData = null, SourcePositionInfo sourcePositionInfo = default(SourcePositionInfo), string displayName = null, bool isOptional = false, bool federate = false, string obsolescenceReason = null)
        {
            return Relationship(typeName, baseType, source, target, accessControl, metaData, sourcePositionInfo, displayName, isOptional, federate, obsolescenceReason, false);
        }

        /// <summary>
        /// The constructor takes sourcePositionInfo, displayName, isOptional and federate before
        /// metaData, so the order here differs from this parameter list.
        /// </summary>
        internal static Relationship.Internal Relationship(string typeName, string baseType, RelationshipEnd.Internal source, RelationshipEnd.Internal target, AccessControl.Internal accessControl, IMap<string, IMetadata> metaData = null, SourcePositionInfo sourcePositionInfo = default(SourcePositionInfo), string displayName = null, bool isOptional = false, bool federate = false, string obsolescenceReason = null, bool isInternal = false, IEnumerable<string> globalFiltering = null, IEnumerable<string> features = null)
        {
            return new Relationship.Internal(typeName, baseType, source, target, accessControl, sourcePositionInfo, displayName, isOptional, federate, metaData, obsolescenceReason, isInternal, globalFiltering, features );
        }

        /// <summary>
        /// metaData defaults to null, and cardinality is nullable and passed through as given.
        /// </summary>
        internal static RelationshipEnd.Internal RelationshipEnd(EndType endType, string entityTypeName, string propertyName, string propertyDisplayName, IEnumerable<PrimaryKeyMappingElement.Internal> primaryKeyMappings, Cardinality? cardinality, bool groupBy, bool filterBy, MetadataCollection metaData = null)
        {
            return new RelationshipEnd.Internal(endType, entityTypeName, propertyName, propertyDisplayName, primaryKeyMappings, cardinality, groupBy, filterBy, metaData );
        }

        internal static PrimaryKeyMappingElement.Internal PrimaryKeyMapping(string primaryKeyName, string foriengKeyName)
        {
            return new PrimaryKeyMappingElement.Internal(primaryKeyName, foriengKeyName);
        }

        /// <summary>
        /// Access control with enabled set to false, which the short PropertyElement overload uses
        /// as its default.
        /// </summary>
        internal static AccessControl.Internal AccessControl()
        {
            return new AccessControl.Internal(enabled: false);
        }

        /// <summary>
        /// A null argument list becomes empty. Select is deferred, so each InternalArgumentElement
        /// is read only when the sequence is enumerated; a null entry then throws
        /// NullReferenceException.
        /// </summary>
        internal static DynamicVerbArguments.Internal VerbArguments(IEnumerable<DynamicVerbArgument> arguments)
        {
            return new DynamicVerbArguments.Internal((arguments ?? Enumerable.Empty<DynamicVerbArgument>()).Select(argument => argument.InternalArgumentElement));
        }

        internal static AccessControl.Internal AccessControl(IEnumerable<AccessControlRule.Internal> rules)
        {
            return new AccessControl.Internal(rules);
        }

        internal static AccessControlRule.Internal AccessControlRule(AccessControlOperations operations, string right)
        {
            return new AccessControlRule.Internal(operations, right);
        }

        /// <summary>
        /// Wraps the single partition in a one-element array, so it reaches the same constructor as
        /// the sequence overload below.
        /// </summary>
        internal static EntityTypeMapping.InternalEntityTypeMapping EntityTypeMapping(string entityTypeName, EntityMappingPartition.Internal partitions)
        {
            return new EntityTypeMapping.InternalEntityTypeMapping(entityTypeName, new ValteMex.Data.Entity.Mapping.EntityMappingPartition.Internal[] { partitions });
        }

        internal static EntityTypeMapping.InternalEntityTypeMapping EntityTypeMapping(string entityTypeName, IEnumerable<EntityMappingPartition.Internal> partitions)
        {
            return new EntityTypeMapping.InternalEntityTypeMapping(entityTypeName, partitions);
        }

        /// <summary>
        /// Same one-element wrapping as EntityTypeMapping above, here for a single fragment.
        /// </summary>
        internal static EntityMappingPartition.Internal EntityMappingPartition(MappingFragment.Internal fragment)
        {
            return new EntityMappingPartition.Internal(new[] { fragment });
        }

        internal static EntityMappingPartition.Internal EntityMappingPartition(IEnumerable<MappingFragment.Internal> fragments)
        {
            return new EntityMappingPartition.Internal(fragments);
        }

        /// <summary>
        /// Always an inner join with both trailing flags false; the two-argument public overload
        /// further down uses the same values.
        /// </summary>
        internal static MappingFragment.Internal MappingFragment(string storageName, IEnumerable<PropertyMapping.Internal> propertyMappings, IEnumerable<ArgumentMapping.Internal> argumentMappings, IEnumerable<EntityTypeConditionElement.Internal> conditions)
        {
            return new MappingFragment.Internal(storageName, propertyMappings, argumentMappings, conditions, JoinType.Inner, false, false);
        }

        /// <summary>
        /// The two-argument form maps without a transform; the three-argument form below attaches
        /// one built by TransformElement.
        /// </summary>
        internal static PropertyMapping.Internal PropertyMapping(string property, string column)
        {
            return new PropertyMapping.Internal(property, column);
        }

        internal static PropertyMapping.Internal PropertyMapping(string property, string column, TransformElement.Internal transform)
        {
            return new PropertyMapping.Internal(property, column, transform);
        }

        internal static TransformElement.Internal TransformElement(string functionName)
        {
            return new TransformElement.Internal(functionName);
        }

        internal static ArgumentMapping.Internal ArgumentMapping(string source, string destination)
        {
            return new ArgumentMapping.Internal(source, destination);
        }

        internal static EntityTypeConditionElement.Internal EntityTypeCondition(string columnName, string value)
        {
            return new EntityTypeConditionElement.Internal(columnName, value);
        }

        /// <summary>
        /// Partitions come from RelationshipPartition, and each partition holds fragments from
        /// RelationshipMappingFragment.
        /// </summary>
        internal static RelationshipMapping.Internal RelationshipMapping(string relationshipName, IEnumerable<RelationshipPartition.InternalRelationshipPartition> partitions)
        {
            return new RelationshipMapping.Internal(relationshipName, partitions);
        }

        internal static RelationshipPartition.InternalRelationshipPartition RelationshipPartition(IEnumerable<RelationshipMappingFragment.InternalRelationshipMapping> fragments)
        {
            return new RelationshipPartition.InternalRelationshipPartition(fragments);
        }

        internal static RelationshipMappingFragment.InternalRelationshipMapping RelationshipMappingFragment(string storageEntityName, IEnumerable<PropertyMapping.Internal> propertyMappings, IEnumerable<RelatedStorageElement.Internal> relatedStorageElements)
        {
            return new RelationshipMappingFragment.InternalRelationshipMapping(storageEntityName, propertyMappings, relatedStorageElements);
        }

        internal static RelatedStorageElement.Internal RelatedStorageElement(string storageName)
        {
            return new RelatedStorageElement.Internal(storageName);
        }

        /// <summary>
        /// An empty schema: all seven sequences are empty, not null.
        /// </summary>
        internal static Schema.Internal Schema()
        {
            return new Schema.Internal(Enumerable.Empty<ProviderElement.Internal>(), Enumerable.Empty<EntityType.Internal>(), Enumerable.Empty<Relationship.Internal>(), Enumerable.Empty<StorageElement.Internal>(), Enumerable.Empty<EntityTypeMapping.InternalEntityTypeMapping>(), Enumerable.Empty<RelationshipMapping.Internal>(), Enumerable.Empty<MetadataInfo.Internal>());
        }

        internal static Schema.Internal Schema(IEnumerable<ProviderElement.Internal> providers, IEnumerable<EntityType.Internal> entities, IEnumerable<Relationship.Internal> relationships, IEnumerable<StorageElement.Internal> storageEntities, IEnumerable<EntityTypeMapping.InternalEntityTypeMapping> mappings, IEnumerable<RelationshipMapping.Internal> relationshipMappings, IEnumerable<MetadataInfo.Internal> metadataInfo)
        {
            return new Schema.Internal(providers, entities, relationships, storageEntities, mappings, relationshipMappings, metadataInfo);
        }

        internal static NavigationProperty.InternalNavProperty NavigationProperty(string relationshipTypeName, string propertyName, string targetEntityTypeName, string propertyDisplayName, bool groupBy, bool filterBy, MetadataCollection metaData, bool isInternal, IEnumerable<string> features )
        {
            return new NavigationProperty.InternalNavProperty(relationshipTypeName, propertyName, targetEntityTypeName, propertyDisplayName, groupBy, filterBy, metaData, isInternal, features);
        }

        /// <summary>
        /// Same as the four-argument MappingFragment with no argument mappings or conditions; empty
        /// sequences are passed rather than null.
        /// </summary>
        public static MappingFragment.Internal MappingFragment(string storageName, IEnumerable<PropertyMapping.Internal> propertyMappings)
        {
            return new MappingFragment.Internal(storageName, propertyMappings, Enumerable.Empty<ArgumentMapping.Internal>(), Enumerable.Empty<EntityTypeConditionElement.Internal>(), JoinType.Inner, false, false);
        }

        public static DynamicVerbArgument.Internal VerbArgument(string name, string type, bool isoptional)
        {
            return new DynamicVerbArgument.Internal(name, type, isoptional);
        }
    }
}
