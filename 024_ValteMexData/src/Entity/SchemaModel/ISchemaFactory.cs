using System.Collections.Generic;
using System.IO;
using ValteMex.Data.Entity.Mapping;

namespace ValteMex.Data.Entity.SchemaModel
{
    /// <summary>
    /// An interface for a SchemaFactory. A SchemaFactory provides methods to create, read and write schema.
    /// <remarks>Members of this interface are not thread-safe, client is responsible for synchronization</remarks>
    /// </summary>
    public interface ISchemaFactory
    {
        /// <summary>
        /// Create a schema
        /// </summary>
        /// <returns>The newly created schema.</returns>
        ISchema CreateSchema();

        /// <summary>
        /// Create a schema from the list of schema elements that are already created using the schema factory.
        /// </summary>
        /// <param name="providers">List of providers to add to a schema.</param>
        /// <param name="entities">List of entityTypes to add to a schema.</param>
        /// <param name="storageEntities">List of storageType to add to a schema.</param>
        /// <param name="relationships">List of relationships to add to a schema.</param>
        /// <param name="mappings">List of entitytypeMappings to add to a schema.</param>
        /// <param name="relationshipMappings">List of relationshipMappings to add to a schema.</param>
        /// <returns>The newly created schema.</returns>
        ISchema CreateSchema(
            IEnumerable<IProviderElement> providers,
            IEnumerable<IEntityType> entities,
            IEnumerable<IStorageElement> storageEntities,
            IEnumerable<IRelationship> relationships,
            IEnumerable<IEntityTypeMapping> mappings,
            IEnumerable<IRelationshipMapping> relationshipMappings);

        /// <summary>
        /// Read a schema from a persistant store - corresponding to previously calling <see cref="ISchema.WriteToFile" />
        /// </summary>
        /// <param name="schemaPath">The path of the schema file to read.</param>
        /// <returns>An instance of <see cref="ISchema" /> containing the data read from the file.</returns>
        ISchema ReadSchemaFile(string schemaPath);

        /// <summary>
        /// Read documentation from a Entity data model documentation.
        /// </summary>
        /// <param name="schemaDocStream">Stream from which the documentation is read</param>
        /// <returns>An instance of <see cref="SchemaDocumentation" /> containing the data read from the file.</returns>
        SchemaDocumentation ReadSchemaDocumentation(Stream schemaDocStream);

        /// <summary>
        /// Merge a sequence of schema(s) into a single schema.
        /// <remarks>If multiple schemas zontain something with the same name, there could be duplicate items added in the schema.</remarks>
        /// </summary>
        /// <param name="schemas">The list of <see cref="ISchema" /> to merge.</param>
        /// <returns>A new <see cref="ISchema" /> containing everything from all the input schema.</returns>
        ISchema MergeSchemas(IEnumerable<ISchema> schemas);

        /// <summary>
        /// Merge a sequence of schema(s) into a single schema.
        /// <remarks>If multiple schemas zontain something with the same name, there could be duplicate items added in the schema.</remarks>
        /// </summary>
        /// <param name="schemas">The list of <see cref="ISchema" /> to merge.</param>
        /// <param name="schemaDocs">The List of <see cref="SchemaDocumentation" /> as a describe for properties and verbs.</param>
        /// <returns>A new <see cref="ISchema" /> containing everything from all the input schema.</returns>
        ISchema MergeSchemas(IEnumerable<ISchema> schemas, IEnumerable<SchemaDocumentation> schemaDocs);


        /// <summary>
        /// Resolve the runtime type of each EntityType defined in the schema using: 
        /// 1. The netobjectType property of Entitytype if specified
        /// 2. AppDomain assembly scan for matching full type names.
        /// Save matches as Entitytype.Type.
        /// </summary>
        /// <param name="schema">The <see cref="ISchema" /> to resolve.</param>
        /// <returns>A instance of <see cref="ISchemaResolveResult" /> containing the resolve results.</returns>
        ISchemaResolveResult Resolve(ISchema schema);

        /* Methods to create schema-model elements */

        /// <summary>
        /// Create a <see cref="IProperty" />
        /// </summary>
        /// <param name="name">Name of the Property.</param>
        /// <param name="typeName">Name of the type for the property, should be one of the types in <see cref="EntityTypes" /> or <see cref="ScalarTypes" />.</param>
        /// <returns>An instance of <see cref="IProperty" />.</returns>
        IProperty CreateProperty(string name, string typeName);

        /// <summary>
        /// Create a <see cref="IProperty" />
        /// </summary>
        /// <param name="attributes">Dictionary of <see cref="PropertyAttribute" /> and their corresponding values.</param>
        /// <returns>An instance of <see cref="IProperty" />.</returns>
        IProperty CreateProperty(IDictionary<PropertyAttribute, object> attributes);

        /// <summary>
        /// Create a <see cref="IProperty" />
        /// </summary>
        /// <param name="attributes">Dictionary of <see cref="PropertyAttribute" /> and their corresponding values.</param>
        /// <param name="accessControl">Rights required on (or by) the property to read, filter, update and order.</param>
        /// <returns>An instance of <see cref="IProperty" />.</returns>
        IProperty CreateProperty(IDictionary<PropertyAttribute, object> attributes, IAccessControl accessControl);

        /// <summary>
        /// Create a <see cref="IProperty" />
        /// </summary>
        /// <param name="attributes">Dictionary of <see cref="PropertyAttribute" /> and their corresponding values.</param>
        /// <param name="customMetadata">Custom values required for property</param>
        /// <returns>An instance of <see cref="IProperty" />.</returns>
        IProperty CreateProperty(IDictionary<PropertyAttribute, object> attributes, IDictionary<string, string> customMetadata);

        /// <summary>
        /// Create a <see cref="IProperty" />
        /// </summary>
        /// <param name="attributes">Dictionary of <see cref="PropertyAttribute" /> and their corresponding values.</param>
        /// <param name="customMetadata">Custom values required for property</param>
        /// <param name="accessControl">Rights required on (or by) the property to read, filter, update and order.</param>
        /// <returns>An instance of <see cref="IProperty" />.</returns>
        IProperty CreateProperty(IDictionary<PropertyAttribute, object> attributes, IDictionary<string, string> customMetadata, IAccessControl accessControl);


        /// <summary>
        /// Create a <see cref="IAccessControl" />
        /// </summary>
        /// <param name="rules">List of <see cref="IAccessControlRule" /> elements</param>
        /// <returns>An instance of <see cref="IAccessControl" />.</returns>
        IAccessControl CreateAccessControl(IEnumerable<IAccessControlRule> rules);

        /// <summary>
        /// Create a <see cref="IAccessControlRule" />
        /// </summary>
        /// <param name="operations">list of operations: read, filter, update, orderby</param>
        /// <param name="right">The right that defines granting access to these operations</param>
        /// <returns>An instance of <see cref="IAccessControlRule" />.</returns>
        IAccessControlRule CreateAccessControlRule(AccessControlOperations operations, string right);


        /// <summary>
        /// Create a <see cref="IFunctionElement" />
        /// </summary>
        /// <param name="name">Name of the <see cref="IFunctionElement" /></param>
        /// <param name="typeName">Name of the <see cref="ValteMex.Net.Api.Providers.IDataProvider" /></param>
        /// <param name="returnType">Return type of the function - null for functions with void return type</param>
        /// <param name="supportsPassthrough">bool representing whether the function supports passthough or not.</param>
        /// <param name="inverseFunction">the name. signature, and other info about the inverse function that returns the same data. used for optimization</param>
        /// <returns>An instance of <see cref="IFunctionElement" />.</returns>
        IFunctionElement CreateFunction(string name, string typeName, string returnType, bool supportsPassthrough, string inverseFunction);

        /// <summary>
        /// Create a <see cref="IProviderElement" />
        /// </summary>
        /// <param name="providerName">Name of the <see cref="IProviderElement" />, also the key to lookup associated <see cref="ISchemaProvider" />.</param>
        /// <param name="type">aqn of the <see cref="ISchemaProvider" />.</param>
        /// <param name="settings">List of <see cref="ISettingElement" />.</param>
        /// <param name="functions">List of <see cref="IFunctionElement" />.</param>
        /// <returns>An instance of <see cref="IProviderElement" />.</returns>
        IProviderElement CreateProviderElement(string providerName, string type, IEnumerable<ISettingElement> settings, IEnumerable<IFunctionElement> functions);

        /// <summary>
        /// Create a <see cref="ISettingElement" />
        /// </summary>
        /// <param name="key">Key for the setting.</param>
        /// <param name="value">value of the setting.</param>
        /// <returns>An instance of <see cref="ISettingElement" />.</returns>
        ISettingElement CreateSetttingElement(string key, string value);

        /// <summary>
        /// Overload without obsolescence reason; arguments carry the same meaning as the fuller
        /// CreateEntityType overloads below. providerName must name a provider element contained by
        /// the schema, and the contained type must match that provider's type.
        /// </summary>
        IEntityType CreateEntityType(
            string typeName,
            string baseTypeName,
            string providerName,
            EntityAttributes attributes,
            IEnumerable<IProperty> properties);

        /// <summary>
        /// Create an <see cref="IEntityType" />
        /// </summary>
        /// <param name="typeName">Name of the entity type.</param>
        /// <param name="baseTypeName">Name of the base entity type, if any.</param>
        /// <param name="providerName">Name of the provider corresponsing to a provider element containted by the schema - contained type must match this provider's type.</param>
        /// <param name="attributes">Flags to indicate whether the entity is Federated, Dynamic etc.</param>
        /// <param name="properties">A list of <see cref="IProperty" /> to add to the entity type.</param>
        /// <param name="obsolescenceReason">Reason if the entity type is obsolete.</param>
        /// <returns>An instance of <see cref="IEntityType" />.</returns>
        IEntityType CreateEntityType(
            string typeName,
            string baseTypeName,
            string providerName,
            EntityAttributes attributes,
            IEnumerable<IProperty> properties,
            string obsolescenceReason);

        /// <summary>
        /// Create an <see cref="IEntityType" />
        /// </summary>
        /// <param name="typeName">Name of the entity type.</param>
        /// <param name="baseTypeName">Name of the base entity type, if any.</param>
        /// <param name="providerName">Name of the provider corresponsing to a provider element containted by th schema - contained type must match this provider's type.</param>
        /// <param name="attributes">Flags to indicate wether the entity is Federated, Dynamic etc.</param>
        /// <param name="properties">A list of <see cref="IProperty" /> to add to the entity type.</param>
        /// <param name="accessControl">A access control associated with this entity type.</param>
        /// <param name="displayName">Localized display name of the enitty type.</param>
        /// <returns>An instance of <see cref="IEntityType" />.</returns>
        IEntityType CreateEntityType(
            string typeName,
            string baseTypeName,
            string providerName,
            EntityAttributes attributes,
            IEnumerable<IProperty> properties,
            IAccessControl accessControl,
            string displayName);

        /// <summary>
        /// Create an <see cref="IEntityType" />
        /// </summary>
        /// <param name="typeName">Name of the entity type.</param>
        /// <param name="baseTypeName">Name of the base entity type, if any.</param>
        /// <param name="providerName">Name of the provider corresponsing to a provider element containted by th schema - contained type must match this provider's type.</param>
        /// <param name="attributes">Flags to indicate wether the entity is Federated, Dynamic etc.</param>
        /// <param name="properties">A list of <see cref="IProperty" /> to add to the entity type.</param>
        /// <param name="accessControl">A access control associated with this entity type.</param>
        /// <param name="displayName">Localized display name of the enitty type.</param>
        /// <param name="obsolescenceReason">Reason if the entity type is obsolete.</param>
        /// <returns>An instance of <see cref="IEntityType" />.</returns>
        IEntityType CreateEntityType(
            string typeName,
            string baseTypeName,
            string providerName,
            EntityAttributes attributes,
            IEnumerable<IProperty> properties,
            IAccessControl accessControl,
            string displayName,
            string obsolescenceReason);

        /// <summary>
        /// Create an <see cref="IEntityType" />
        /// </summary>
        /// <param name="typeName">Name of the entity type.</param>
        /// <param name="baseTypeName">Name of the base entity type, if any.</param>
        /// <param name="providerName">Name of the provider corresponsing to a provider element containted by th schema - contained type must match this provider's type.</param>
        /// <param name="attributes">Flags to indicate wether the entity is Federated, Dynamic etc.</param>
        /// <param name="properties">A list of <see cref="IProperty" /> to add to the entity type.</param>
        /// <param name="verbs">A list of verbs to add to the entity type.</param>
        /// <param name="accessControl">A access control associated with this entity type.</param>
        /// <param name="arguments">A collection of arguments for this entityType.</param>
        /// <param name="displayName">Localized display name of the enitty type.</param>
        /// <param name="description">Description for the entityType.</param>
        /// <param name="displayNamePlural">DisplayName when the entitytype is plural.</param>
        /// <returns>An instance of <see cref="IEntityType" />.</returns>
        IEntityType CreateEntityType(
            string typeName,
            string baseTypeName,
            string providerName,
            EntityAttributes attributes,
            IEnumerable<IProperty> properties,
            IEnumerable<IEntityVerb> verbs,
            IAccessControl accessControl,
            IEntityArguments arguments,
            string displayName,
            string description,
            string displayNamePlural);

        /// <summary>
        /// Create an <see cref="IEntityType" />
        /// </summary>
        /// <param name="typeName">Name of the entity type.</param>
        /// <param name="baseTypeName">Name of the base entity type, if any.</param>
        /// <param name="providerName">Name of the provider corresponsing to a provider element containted by th schema - contained type must match this provider's type.</param>
        /// <param name="attributes">Flags to indicate wether the entity is Federated, Dynamic etc.</param>
        /// <param name="properties">A list of <see cref="IProperty" /> to add to the entity type.</param>
        /// <param name="verbs">A list of verbs to add to the entity type.</param>
        /// <param name="accessControl">A access control associated with this entity type.</param>
        /// <param name="arguments">A collection of arguments for this entityType.</param>
        /// <param name="displayName">Localized display name of the enitty type.</param>
        /// <param name="description">Description for the entityType.</param>
        /// <param name="displayNamePlural">DisplayName when the entitytype is plural.</param>
        /// <param name="obsolescenceReason">Reason if the entity type is obsolete.</param>
        /// <returns>An instance of <see cref="IEntityType" />.</returns>
        IEntityType CreateEntityType(
            string typeName,
            string baseTypeName,
            string providerName,
            EntityAttributes attributes,
            IEnumerable<IProperty> properties,
            IEnumerable<IEntityVerb> verbs,
            IAccessControl accessControl,
            IEntityArguments arguments,
            string displayName,
            string description,
            string displayNamePlural,
            string obsolescenceReason);

        /// <summary>
        /// Create an <see cref="IEntityType" />
        /// </summary>
        /// <param name="typeName">Name of the entity type.</param>
        /// <param name="baseTypeName">Name of the base entity type, if any.</param>
        /// <param name="providerName">Name of the provider corresponsing to a provider element containted by th schema - contained type must match this provider's type.</param>
        /// <param name="attributes">Flags to indicate wether the entity is Federated, Dynamic etc.</param>
        /// <param name="properties">A list of <see cref="IProperty" /> to add to the entity type.</param>
        /// <param name="verbs">A list of verbs to add to the entity type.</param>
        /// <param name="accessControl">A access control associated with this entity type.</param>
        /// <param name="arguments">A collection of arguments for this entityType.</param>
        /// <param name="displayName">Localized display name of the enitty type.</param>
        /// <param name="description">Description for the entityType.</param>
        /// <param name="displayNamePlural">DisplayName when the entitytype is plural.</param>
        /// <param name="customMetadata">Custom Metadata for the entityType</param>
        /// <returns>An instance of <see cref="IEntityType" />.</returns>
        IEntityType CreateEntityType(
            string typeName,
            string baseTypeName,
            string providerName,
            EntityAttributes attributes,
            IEnumerable<IProperty> properties,
            IEnumerable<IEntityVerb> verbs,
            IAccessControl accessControl,
            IEntityArguments arguments,
            string displayName,
            string description,
            string displayNamePlural,
            IDictionary<string, string> customMetadata);

        /// <summary>
        /// Create an <see cref="IEntityType" />
        /// </summary>
        /// <param name="typeName">Name of the entity type.</param>
        /// <param name="baseTypeName">Name of the base entity type, if any.</param>
        /// <param name="providerName">Name of the provider corresponsing to a provider element containted by th schema - contained type must match this provider's type.</param>
        /// <param name="attributes">Flags to indicate wether the entity is Federated, Dynamic etc.</param>
        /// <param name="properties">A list of <see cref="IProperty" /> to add to the entity type.</param>
        /// <param name="verbs">A list of verbs to add to the entity type.</param>
        /// <param name="accessControl">A access control associated with this entity type.</param>
        /// <param name="arguments">A collection of arguments for this entityType.</param>
        /// <param name="displayName">Localized display name of the enitty type.</param>
        /// <param name="description">Description for the entityType.</param>
        /// <param name="displayNamePlural">DisplayName when the entitytype is plural.</param>
        /// <param name="customMetadata">Custom Metadata for the entityType</param>
        /// <param name="obsolescenceReason">Reason if the entity type is obsolete.</param>
        /// <returns>An instance of <see cref="IEntityType" />.</returns>
        IEntityType CreateEntityType(
            string typeName,
            string baseTypeName,
            string providerName,
            EntityAttributes attributes,
            IEnumerable<IProperty> properties,
            IEnumerable<IEntityVerb> verbs,
            IAccessControl accessControl,
            IEntityArguments arguments,
            string displayName,
            string description,
            string displayNamePlural,
            IDictionary<string, string> customMetadata,
            string obsolescenceReason);

        /// <summary>
        /// Create a <see cref="IStorageElement" />
        /// </summary>
        /// <param name="typeName">Name of the storage element type.</param>
        /// <param name="providerName">Name of the provider corresponsing to a provider element containted by th schema - contained type must match this provider's type.</param>
        /// <param name="storageType">Typename of the storage element.</param>
        /// <param name="properties">List of <see cref="IProperty" /> to add to the storage element.</param>
        /// <returns>An instance of <see cref="IStorageElement" />.</returns>
        /// <remarks>Keys and TableName are not set</remarks>
        IStorageElement CreateStorageElement(
            string typeName,
            string providerName,
            string storageType,
            IEnumerable<IProperty> properties);

        /// <summary>
        /// Storage element that also carries entity arguments and a defining query. providerName
        /// must name a provider element contained by the schema, matching that provider's type.
        /// </summary>
        IStorageElement CreateStorageElement(
            string typeName,
            string providerName,
            string storageType,
            IEnumerable<IProperty> properties,
            IEntityArguments args,
            string definingQuery);

        /// <summary>
        /// Create a <see cref="IStorageElement" />
        /// </summary>
        /// <param name="typeName">Name of the storage element type.</param>
        /// <param name="providerName">Name of the provider corresponsing to a provider element containted by th schema - contained type must match this provider's type.</param>
        /// <param name="storageType">Typename of the storage element.</param>
        /// <param name="tableName">Name of the table for the storage element.</param>
        /// <param name="properties">List of <see cref="IProperty" /> to add to the storage element.</param>
        /// <returns>An instance of <see cref="IStorageElement" />.</returns>
        IStorageElement CreateStorageElement(
            string typeName,
            string providerName,
            string storageType,
            string tableName,
            IEnumerable<IProperty> properties);

        /// <summary>
        /// Create a <see cref="IStorageElement" />
        /// </summary>
        /// <param name="typeName">Name of the storage element type.</param>
        /// <param name="providerName">Name of the provider corresponsing to a provider element containted by th schema - contained type must match this provider's type.</param>
        /// <param name="storageType">Typename of the storage element.</param>
        /// <param name="tableName">Name of the table for the storage element.</param>
        /// <param name="properties">List of <see cref="IProperty" /> to add to the storage element.</param>
        /// <param name="customMetadata">Custom Metadata for the entityType</param>
        /// <returns>An instance of <see cref="IStorageElement" />.</returns>
        IStorageElement CreateStorageElement(
            string typeName,
            string providerName,
            string storageType,
            string tableName,
            IEnumerable<IProperty> properties,
            IDictionary<string, string> customMetadata);

        /// <summary>
        /// Create a <see cref="IRelationship" />.
        /// <remarks>EndType cannot be Independent</remarks>
        /// </summary>
        /// <param name="typeName">Name of the relationship type.</param>
        /// <param name="baseType">Base type of the relationship.</param>
        /// <param name="source">One of <see cref="IRelationship.Target" /> or <see cref="IRelationship.Source" /> considered as the source.</param>
        /// <param name="target">One of <see cref="IRelationship.Target" /> or <see cref="IRelationship.Source" /> considered as the target.</param>
        /// <returns>An instance of <see cref="IRelationship" />.</returns>
        [System.Obsolete("Use overload with metaData; assign null or empty dictionary if not applicable")]
        IRelationship CreateRelationship(string typeName, string baseType, IRelationshipEnd source, IRelationshipEnd target);


        /// <summary>
        /// Create a <see cref="IRelationship" />.
        /// <remarks>EndType cannot be Independent</remarks>
        /// </summary>
        /// <param name="typeName">Name of the relationship type.</param>
        /// <param name="baseType">Base type of the relationship.</param>
        /// <param name="source">One of <see cref="IRelationship.Target" /> or <see cref="IRelationship.Source" /> considered as the source.</param>
        /// <param name="target">One of <see cref="IRelationship.Target" /> or <see cref="IRelationship.Source" /> considered as the target.</param>
        /// <param name="accessControl">A access control associated with this entity type.</param>
        /// <returns>An instance of <see cref="IRelationship" />.</returns>
        [System.Obsolete("Use overload with metaData; assign null or empty dictionary if not applicable")]
        IRelationship CreateRelationship(string typeName, string baseType, IRelationshipEnd source, IRelationshipEnd target, IAccessControl accessControl);

        /// <summary>
        /// Create a <see cref="IRelationship" />.
        /// <remarks>EndType cannot be Independent</remarks>
        /// </summary>
        /// <param name="typeName">Name of the relationship type.</param>
        /// <param name="baseType">Base type of the relationship.</param>
        /// <param name="source">One of <see cref="IRelationship.Target" /> or <see cref="IRelationship.Source" /> considered as the source.</param>
        /// <param name="target">One of <see cref="IRelationship.Target" /> or <see cref="IRelationship.Source" /> considered as the target.</param>
        /// <param name="accessControl">A access control associated with this entity type.</param>
        /// <param name="customMetadata">Custom metadata associated with this entity type.</param>
        /// <returns>An instance of <see cref="IRelationship" />.</returns>
        IRelationship CreateRelationship(string typeName, string baseType, IRelationshipEnd source, IRelationshipEnd target, IAccessControl accessControl, IDictionary<string, string> customMetadata);



        /// <summary>
        /// Create a <see cref="IRelationshipEnd" />.
        /// </summary>
        /// <param name="endType">Any type of <see cref="EndType" /> except for <see cref="EndType.Independent" />.</param>
        /// <param name="entityTypeName">The name of the <see cref="IEntityType"/> that is on the other side of the relationship.</param>
        /// <param name="propertyName">Name of the property (<see cref="IProperty"/>) to/from which relationship exists.</param>
        /// <param name="primaryKeyMappings">List of <see cref="IPrimaryKeyMappingElement" />.</param>
        /// <returns>An instance of <see cref="IRelationshipEnd" />.</returns>
        IRelationshipEnd CreateRelationshipEnd(
            EndType endType,
            string entityTypeName,
            string propertyName,
            IEnumerable<IPrimaryKeyMappingElement> primaryKeyMappings);

        /// <summary>
        /// Create a <see cref="IRelationshipEnd" />.
        /// </summary>
        /// <param name="endType">Any type of <see cref="EndType" /> except for <see cref="EndType.Independent" />.</param>
        /// <param name="entityTypeName">The name of the <see cref="IEntityType"/> that is on the other side of the relationship.</param>
        /// <param name="propertyName">the name of the navigation property (<see cref="IProperty"/>) to/from which relationship exists.</param>
        /// <param name="propertyDisplayName">the dispayName of the navigation property (<see cref="IProperty"/>) to/from which relationship exists.</param>
        /// <param name="cardinality">the multiplicity of the relationship</param>
        /// <param name="primaryKeyMappings">List of <see cref="IPrimaryKeyMappingElement" />.</param>
        /// <returns>An instance of <see cref="IRelationshipEnd" />.</returns>
        IRelationshipEnd CreateRelationshipEnd(
            EndType endType,
            string entityTypeName,
            string propertyName,
            string propertyDisplayName,
            Cardinality cardinality,
            IEnumerable<IPrimaryKeyMappingElement> primaryKeyMappings);

        /// <summary>
        /// Create a <see cref="IPrimaryKeyMappingElement" />
        /// </summary>
        /// <param name="primaryKeyName">Name of the property to be treated as primary key.</param>
        /// <param name="foriengKeyName">Name of the property to be treated as foriegn key.</param>
        /// <returns>An instance of <see cref="IPrimaryKeyMappingElement " />.</returns>
        IPrimaryKeyMappingElement CreatePrimaryKeyMappingElement(string primaryKeyName, string foriengKeyName);

        /// <summary>
        /// Create a <see cref="IEntityTypeMapping" />.
        /// <remarks>EndType cannot be Independent</remarks>
        /// </summary>
        /// <param name="entityTypeName">Name of the entitytype defined in akready-created or to-be-created schema that the <see cref="IEntityTypeMapping" /> applies to.</param>
        /// <param name="partition">The partition information for the entity type.</param>
        /// <returns>An instance of <see cref="IEntityTypeMapping" />.</returns>
        IEntityTypeMapping CreateEntityTypeMapping(string entityTypeName,
            IEntityMappingPartition partition);

        /// <summary>
        /// Create a <see cref="IEntityTypeMapping" />.
        /// <remarks>EndType cannot be Independent</remarks>
        /// </summary>
        /// <param name="entityTypeName">Name of the entitytype defined in akready-created or to-be-created schema that the <see cref="IEntityTypeMapping" /> applies to.</param>
        /// <param name="partitions">List of <see cref="IEntityMappingPartition"/> to add to the Entitytype Maping. when there are multiple partitions, it indicates TYPE-IS mapping</param>
        /// <returns>An instance of <see cref="IEntityTypeMapping" />.</returns>
        IEntityTypeMapping CreateEntityTypeMapping(string entityTypeName,
            IEnumerable<IEntityMappingPartition> partitions);

        /// <summary>
        /// Create a <see cref="IEntityMappingPartition" />
        /// </summary>
        /// <param name="fragments"><see cref="IMappingFragment" /> to add to this partition.</param>
        /// <returns>An instance of <see cref="IEntityMappingPartition" />.</returns>
        IEntityMappingPartition CreateEntityMappingPartition(IMappingFragment fragments);

        /// <summary>
        /// Create a <see cref="IEntityMappingPartition" />
        /// </summary>
        /// <param name="fragments">List of <see cref="IMappingFragment" /> to add to this partition.</param>
        /// <returns>An instance of <see cref="IEntityMappingPartition" />.</returns>
        IEntityMappingPartition CreateEntityMappingPartition(IEnumerable<IMappingFragment> fragments);

        /// <summary>
        /// Create a <see cref="IMappingFragment" />
        /// </summary>
        /// <param name="storageEntityType">Name of the storage element to/from which mapping exists.</param>
        /// <param name="mappings">List of <see cref="IPropertyMapping" /> to add to this mapping fragment.</param>
        /// <returns>An instance of <see cref="IMappingFragment" />.</returns>
        IMappingFragment CreateMappingFragment(string storageEntityType, IEnumerable<IPropertyMapping> mappings);

        /// <summary>
        /// Create a <see cref="IPropertyMapping " />
        /// </summary>
        /// <param name="property">Name of the property (<see cref="IProperty"/>) in the entity that is being mapped to.</param>
        /// <param name="column">Name of the column in the parent <see cref="IStorageElement"/>.</param>
        /// <returns>An instance of <see cref="IPropertyMapping" />.</returns>
        IPropertyMapping CreatePropertyMapping(string property, string column);

        /// <summary>
        /// Create a <see cref="IRelationshipMapping" />.
        /// <remarks>EndType cannot be Independent</remarks>
        /// </summary>
        /// <param name="entityTypeName">Name of the entitytype defined in akready-created or to-be-created schema that the <see cref="IRelationshipMapping" /> applies to.</param>
        /// <param name="partition">A relationship mapping partition to associate with the relationshipMapping.</param>
        /// <returns>An instance of <see cref="IRelationshipMapping" />.</returns>
        IRelationshipMapping CreateRelationshipMapping(string entityTypeName,
            IRelationshipPartition partition);

        /// <summary>
        /// Create a <see cref="IRelationshipMapping" />.
        /// <remarks>EndType cannot be Independent</remarks>
        /// </summary>
        /// <param name="entityTypeName">Name of the entitytype defined in akready-created or to-be-created schema that the <see cref="IRelationshipMapping" /> applies to.</param>
        /// <param name="partitions">List of <see cref="IRelationshipPartition"/> to add to the RelationshipMapping. when there are multiple partitions, it indicates TYPE-IS mapping</param>
        /// <returns>An instance of <see cref="IRelationshipMapping" />.</returns>
        IRelationshipMapping CreateRelationshipMapping(string entityTypeName,
            IEnumerable<IRelationshipPartition> partitions);

        /// <summary>
        /// Create a <see cref="IRelationshipPartition" />
        /// </summary>
        /// <param name="fragments"><see cref="IRelationshipMappingFragment" /> to add to this partition.</param>
        /// <returns>An instance of <see cref="IRelationshipPartition" />.</returns>
        IRelationshipPartition CreateRelationshipPartition(IRelationshipMappingFragment fragments);

        /// <summary>
        /// Create a <see cref="IRelationshipPartition" />
        /// </summary>
        /// <param name="fragments">List of <see cref="IRelationshipMappingFragment" /> to add to this partition.</param>
        /// <returns>An instance of <see cref="IRelationshipPartition" />.</returns>
        IRelationshipPartition CreateRelationshipPartition(IEnumerable<IRelationshipMappingFragment> fragments);

        /// <summary>
        /// Create a <see cref="IRelationshipMappingFragment" />
        /// </summary>
        /// <param name="storageEntityType">Name of the storage element to/from which mapping exists.</param>
        /// <param name="mappings">List of <see cref="IPropertyMapping" /> to add to this relationship mapping fragment.</param>
        /// <param name="relatedStorages">List of <see cref="IRelatedStorageElement" /> for join associated with this relationship mapping.</param>
        /// <returns>An instance of <see cref="IRelationshipMappingFragment" />.</returns>
        IRelationshipMappingFragment CreateRelationshipMappingFragment(string storageEntityType,
            IEnumerable<IPropertyMapping> mappings, IEnumerable<IRelatedStorageElement> relatedStorages);

        /// <summary>
        /// Create a <see cref="IRelatedStorageElement" />
        /// </summary>
        /// <param name="storageName">Name of the <see cref="IStorageElement" /> that is related to the one referenced by the <see cref="IMappingFragment" /></param>
        /// <returns>An instance of <see cref="IRelatedStorageElement" />.</returns>
        IRelatedStorageElement CreateRelatedStorageElement(string storageName);


        /// <summary>
        /// Create a <see cref="IEntityVerbArgument" />
        /// </summary>
        /// <param name="name">name of the argument.</param>
        /// <param name="type">Name of the type for the argument.</param>
        /// <param name="isoptional">Indicated wether the argument is optional or not.</param>
        /// <returns>An instance of <see cref="IDynamicVerbArgument" />.</returns>
        IDynamicVerbArgument CreateEntityVerbArgument(string name, string type, bool isoptional);

        /// <summary>
        /// Create a <see cref="IEntityVerb" />
        /// </summary>
        /// <param name="name">Name of the entity verb.</param>
        /// <param name="methodName">Name of the method to execute. Empty (but not null) string when usign CodeBehind - <see cref="IEntityVerb.CodeBehind" />.</param>
        /// <param name="codebehind">name of the assembly containing the method to invoke, if not null or empty then <see cref="IEntityVerb.MethodName" /> must hold a valid value.</param>
        /// <param name="arguments">List of <see cref="IEntityVerbArgument" />.</param>
        /// <param name="returnType">Type name of the return type for the entity verb.</param>
        /// <returns>An instance of <see cref="IEntityVerb" />.</returns>
        IEntityVerb CreateEntityVerb(string name, string methodName, string codebehind,
            IEnumerable<IDynamicVerbArgument> arguments, string returnType);

        /// <summary>
        /// Create a <see cref="IEntityVerb" />
        /// </summary>
        /// <param name="name">Name of the entity verb.</param>
        /// <param name="methodName">Name of the method to execute. Empty (but not null) string when usign CodeBehind - <see cref="IEntityVerb.CodeBehind" />.</param>
        /// <param name="codebehind">name of the assembly containing the method to invoke, if not null or empty then <see cref="IEntityVerb.MethodName" /> must hold a valid value.</param>
        /// <param name="arguments">List of <see cref="IEntityVerbArgument" />.</param>
        /// <param name="returnType">Type name of the return type for the entity verb.</param>
        /// <param name="accessControl"><see cref="IAccessControl" /> for the entityVerb.</param>
        /// <returns>An instance of <see cref="IEntityVerb" />.</returns>
        IEntityVerb CreateEntityVerb(string name, string methodName, string codebehind,
            IEnumerable<IDynamicVerbArgument> arguments, string returnType, IAccessControl accessControl);

    }
}
