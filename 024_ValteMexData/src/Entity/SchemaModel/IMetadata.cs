namespace ValteMex.Data.Entity.SchemaModel
{
    /// <summary>
    /// Runtime representation of metadata attached to a schema element
    /// </summary>
    public interface IMetadata
    {
        /// <summary>
        /// Key
        /// </summary>
        string Key { get; }
        
        /// <summary>
        /// Stored value
        /// </summary>
        string Value { get; }
        
        /// <summary>
        /// Indicates whether metadata was inherited
        /// </summary>
        bool IsInherited { get; }

        /// <summary>
        /// Returns the metadata type if any, this property may be null in case there is no 
        /// metadata type that exists for this metadata value, this would typically happen in 
        /// case a cartridge has not been loaded
        /// </summary>
        IMetadataInfo Type { get; set; }
    }
}
