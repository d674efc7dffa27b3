using ValteMex.Data.Utility;

namespace ValteMex.Data.Entity.SchemaModel
{
    /// <summary>
    /// Metadata target types, used to match metadataAnnotations with the actual concepts
    /// </summary>
    public enum MetadataTargetType
    {
        /// <summary>
        /// Member order fixes each value, starting at zero, so inserting a member shifts the values
        /// of those after it.
        /// </summary>
        Entity,
        Property,
        Relationship,
        RelationshipSource
    }

    /// <summary>
    /// Namespace URIs used when reading and writing storage and entity model XML; changing them
    /// breaks matching against existing schema documents.
    /// </summary>
    internal static class Namespaces
    {
        public const string Ssdl = "http://schemas.microsoft.com/ado/2006/04/edm/ssdl";
        public const string EdmNamespace = "http://schemas.microsoft.com/ado/2006/04/edm";
    }


    /// <summary>
    /// Defines custom attributes for properties
    /// </summary>
    public enum PropertyAttribute
    {
        /// <summary>
        /// Keys for the attribute dictionary given to CreateProperty; values are stored as object,
        /// so each key's expected value type must agree with its reader.
        /// </summary>
        Name,
        TypeName,
        DisplayName,
        Description,
        IsMetric,
        Units,
        IsKey,
        GroupBy,
        FilterBy,
        DefaultValue,
        MinValue,
        MaxValue,
        Values,
        IsSortable,
        IsUtc,
        IsLocalAuto,
        Expression,
        IsNullable
    }

    /// <summary>
    /// Bit flags, so members combine with bitwise OR and must keep distinct single bits.
    /// </summary>
    [System.Flags]
    internal enum PropertyAttributes : long
    {
        /// <summary>
        /// Default sets both the Nullable and Sort bits: 0x0008 | 0x40000 = 0x40008.
        /// </summary>
        Default = Nullable | Sort,
        Key = 0x0001L,
        Metric = 0x0002L,
        Final = 0x0004L,
        Nullable = 0x0008L,
        Injected = 0x100L,
        Cacheable = 0x200L,
        Internal = 0x400L,
        GroupBy = 0x10000L,
        Filter = 0x20000L,
        Sort = 0x40000L,
        Utc = 0x1000000L,
        AutoTimeZone = 0x2000000L
    }

    /// <summary>
    /// Interface representing a schema storage element.
    /// <remarks>Members of this interface are not thread-safe, client is responsible for synchronization</remarks>
    /// </summary>
    public interface IStorageElement : ISchemaType, ISchemaElement
    {
        /// <summary>
        /// Gets the list of properties for the storage element.
        /// </summary>
        ISchemaElementLookup<IProperty> Properties { get; }

        /// <summary>
        /// Gets the typename of the storage element.
        /// </summary>
        string Type { get; }

        /// <summary>
        /// Gets the name of the provider for the storage element. Value matches <see cref="IProviderElement" />'s name
        /// </summary>
        string ProviderName { get; }

        /// <summary>
        /// Gets the defining query, this is usually the query used for entity-framework mapping.
        /// </summary>
        string DefiningQuery { get; }

        /// <summary>
        /// Gets the table name.
        /// </summary>
        string TableName { get; }

        /// <summary>
        /// Gets the list of table keys.
        /// </summary>
        IEntityTypeKeys Keys { get; }

        /// <summary>
        /// Gets the list of entity arguments, for methods such as get_placeholder etc.
        /// </summary>
        IEntityArguments Arguments { get; }

        /// <summary>
        /// Metadata associated with the the concept and property metadata.
        /// Key is the metadata attribute name. Value is the metadatadata (with Name and Value properties)
        /// </summary>
        IMap<string, IMetadata> Metadata { get; }
    }
}
