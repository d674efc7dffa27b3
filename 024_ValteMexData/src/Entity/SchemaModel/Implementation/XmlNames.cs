/*
 * Gathers the element and attribute names of the schema XML as string constants, so code that
 * handles schema XML refers to each name through one constant rather than repeating literals. The
 * class is internal and static and holds only const fields, so every use inside this assembly is
 * compiled to the literal value, and a changed value alters what each user matches or emits once
 * rebuilt. Values are mostly camelCase, and because XML names are case-sensitive, each value must
 * match the document's spelling exactly.
 */
using System;
using System.Xml.Serialization;
using ValteMex.Data.Entity.Mapping;
using ValteMex.Data.Utility;
using ValteMex.Logging;

namespace ValteMex.Data.Entity.SchemaModel.Implementation
{
    /// <summary>
    /// XML element and attribute names
    /// </summary>
    internal static class XmlNames
    {
        /// <summary>
        /// Constants are grouped roughly alphabetically, but declaration order has no effect on
        /// behaviour, so a new name can be added anywhere in the class.
        /// </summary>
        public const string Abstract = "abstract";
        public const string AccessControl = "accessControl";
        public const string Alias = "alias";
        public const string Allow = "allow";
        public const string Argument = "argument";
        public const string ArgumentMapping = "argumentMapping";
        public const string KeyMapping = "keyMapping";
        public const string Arguments = "arguments";
        public const string AutogenerateInstanceType = "autogenerateInstanceType";
        public const string AutogenerateUri = "autogenerateUri";
        /// <summary>
        /// The constant's name differs from its value: BaseType yields "base", which is the text
        /// actually expected in the XML.
        /// </summary>
        public const string BaseType = "base";
        public const string Cardinality = "cardinality";
        public const string Cacheable = "cacheable";
        public const string Cdm = "cdm";
        public const string CodeBehind = "codebehind";
        public const string ColumnName = "columnName";
        public const string DateTimeKind = "dateTimeKind";
        public const string DefaultValue = "defaultValue";
        public const string DefiningQuery = "definingQuery";
        public const string Description = "description";
        public const string Destination = "destination";
        public const string DisplayName = "displayName";
        public const string Events = "events";
        public const string DisplayNamePlural = "displayNamePlural";
        public const string Dynamic = "dynamic";
        public const string End = "end";
        public const string Entities = "entities";
        public const string Entity = "entity";
        public const string EntityMapping = "entityMapping";
        public const string EntityMappingPartition = "entityMappingPartition";
        public const string EntityTypeCondition = "entityTypeCondition";
        public const string Expression = "expression";
        /// <summary>
        /// Federated and Federate on the next line are separate names one letter apart; they do not
        /// match each other, so each must be used where its own spelling is expected.
        /// </summary>
        public const string Federated = "federated";
        public const string Federate = "federate";
        public const string ExcludeFromMetadata = "excludeFromMetadata";
        public const string InjectInstanceSiteId = "injectInstanceSiteId";
        public const string InstanceType = "instanceType";
        public const string FilterBy = "filterBy";
        public const string Final = "final";
        public const string ForeignKey = "foreignKey";
        public const string ForeignKeyName = "foreignKeyName";
        public const string FromRole = "fromRole";
        public const string Function = "function";
        public const string GroupBy = "groupBy";
        public const string InformationModel = "informationModel";
        /// <summary>
        /// Key and Keys are distinct names, as are Entity and Entities and Provider and Providers;
        /// matching is exact, so a singular name never matches its plural.
        /// </summary>
        public const string Key = "key";
        public const string Keys = "keys";
        public const string Mapping = "mapping";
        public const string MappingFragment = "mappingFragment";
        public const string MaxValue = "maxValue";
        public const string Method = "method";
        public const string Metric = "metric";
        public const string MinValue = "minValue";
        public const string ModelsMapping = "modelsMapping";
        /// <summary>
        /// Name is the generic "name", separate from the more specific PropertyName, ColumnName and
        /// TableName constants, each with its own spelling.
        /// </summary>
        public const string Name = "name";
        public const string Namespace = "namespace";
        public const string NavigationProperty = "navigationProperty";
        public const string NetObjectType = "netObjectType";
        public const string Nullable = "nullable";
        public const string Obsolete = "obsolete";
        public const string Internal = "internal";
        public const string Features = "features";
        public const string GlobalFiltering = "globalFiltering";
        public const string Operations = "operations";
        public const string Optional = "optional";
        public const string ExpressionFederated = "expressionFederated";
        public const string Transient = "transient";
        /// <summary>
        /// Unlike the camelCase values around it, this value is all lowercase, "preserverefs", so a
        /// document spelling it "preserveRefs" would not match.
        /// </summary>
        public const string PreserveRefs = "preserverefs";
        public const string PrimaryKeyName = "primaryKeyName";
        public const string PrimaryKeyMapping = "primaryKeyMapping";
        public const string Property = "property";
        public const string PropertyMapping = "propertyMapping";
        public const string PropertyName = "propertyName";
        public const string PropertyRef = "propertyRef";
        public const string Provider = "provider";
        public const string Providers = "providers";
        public const string References = "references";
        public const string RelatedStorage = "relatedStorage";
        public const string Relationship = "relationship";
        public const string RelationshipMapping = "relationshipMapping";
        public const string RelationshipPartition = "relationshipPartition";
        public const string ReturnType = "returnType";
        public const string Right = "right";
        public const string Role = "role";
        public const string Schema = "schema";
        public const string Setting = "setting";
        public const string Source = "source";
        public const string Sortable = "sortable";
        public const string SupportsPassthrough = "supportsPassthrough";
        public const string Space = "space";
        public const string Storage = "storage";
        public const string StorageModel = "storageModel";
        public const string TableName = "tableName";
        public const string Target = "target";
        public const string ToRole = "toRole";
        public const string Transform = "transform";
        /// <summary>
        /// Type is the generic "type", separate from ReturnType, InstanceType and NetObjectType,
        /// each of which carries its own spelling.
        /// </summary>
        public const string Type = "type";
        public const string Units = "units";
        public const string Value = "value";
        public const string Verb = "verb";
        public const string Inverse = "inverse";
        public const string Metadata = "metadata";
        public const string Localizable = "localizable";
        public const string Inheritable = "inheritable";
        public const string JoinType = "joinType";
    }
}
