namespace ValteMex.Data.Entity.SchemaModel
{
    /// <summary>
    /// Method defines metadata and its properties
    /// </summary>
    /// <remarks>
    /// <see cref="IEntityType"/> and <see cref="IRelationship"/> can be adorned with custom metadata added by cartridges or plugins, the
    /// general idea is that this is a completely internal type only used in custom tailored code that understand this data and its semantics. A custom
    /// UI or other logic should associate a metadata such with a responsibility i.e Core will recognize abc with a custom UI control and so forth 
    /// </remarks>
    
    
    public interface IMetadataInfo: ISchemaElement
    {
        /// <summary>
        /// Name of the metadata key that this description defines.
        /// </summary>
        string PropertyName { get; }
        /// <summary>
        /// Type of the metadata value.
        /// </summary>
        string PropertyType { get; }
        /// <summary>
        /// Kind of schema element this metadata can be attached to.
        /// </summary>
        MetadataTargetType Target { get; }
        bool IsLocalizable { get; }
        /// <summary>
        /// Whether derived elements take this metadata over; inherited values report IsInherited.
        /// </summary>
        bool IsInheritable { get; }
    }
}
