namespace ValteMex.Data.Entity.SchemaModel
{
    /// <summary>
    /// Specifies that the source property is used as the referenced primary key(i.e. PreviousLessonID).
    /// Key mapping consists of a both a primary key property reference a foreign key property reference, and an optional boolean indicating
    /// <see cref="Injected"/> keys
    /// </summary>
    public interface IPrimaryKeyMappingElement: ISchemaElement
    {
        /// <summary>
        /// Declaring type and property name of referenced primary key
        /// </summary>
        IPropertyReference PrimaryKey { get; }

        /// <summary>
        /// Declaring type and property name of foreign key
        /// </summary>
        IPropertyReference ForeignKey { get; }

        /// <summary>
        /// The schema allows one to statically declare the key or reference the primary key in a relationship,
        /// primary keys marked with injected attribute must have an accompanying plugin that is responsible for injecting
        /// the key at runtime (wither in current or previous schema version)
        /// </summary>
        bool Injected { get; }
    }
}
