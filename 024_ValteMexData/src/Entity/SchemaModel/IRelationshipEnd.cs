namespace ValteMex.Data.Entity.SchemaModel
{
    /// <summary>
    /// None is never a valid end, so a relationship end should be Source or Target.
    /// </summary>
    public enum EndType
    {
        /// <summary>
        /// Not a valid end type, defined for legacy reasons
        /// </summary>
        None,

        /// <summary>
        /// Relationship originates at this entity type
        /// </summary>
        Source,

        /// <summary>
        /// Relationship targets this entity type
        /// </summary>
        Target
    }

    /// <summary>
    /// One end of a relationship: its entity type, the navigation property name and its
    /// cardinality.
    /// </summary>
    public interface IRelationshipEnd
    {
        EndType EndType { get; }

        IEntityType EntityType { get; }

        /// <summary>
        /// Name of the end entity type, available even before EntityType is bound.
        /// </summary>
        string EntityTypeName { get; }

        IRelationship Relationship { get; }

        /// <summary>
        /// Name of the navigation property that this end exposes.
        /// </summary>
        string PropertyName { get; }

        string PropertyDisplayName { get; }

        bool GroupBy { get; }

        bool FilterBy { get; }

        /// <summary>
        /// Primary key to foreign key pairs that join this end.
        /// </summary>
        ISchemaElementLookup<IPrimaryKeyMappingElement> PrimaryKeyMappings { get; }

        /// <summary>
        /// Cardinality
        /// </summary>
        Cardinality Cardinality { get; }

        /// <summary>
        /// Metadata defined by a plugin  
        /// </summary>
        IMap<string, IMetadata> Metadata { get; }
    }
}
