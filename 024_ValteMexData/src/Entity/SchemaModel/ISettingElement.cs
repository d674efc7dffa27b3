namespace ValteMex.Data.Entity.SchemaModel
{
    /// <summary>
    /// Interface representing a schema setting element. A setting element represents a provider specific setting that can be resolved by the
    /// respective Schebma Provider using their Initialize methods.
    /// <remarks>Members of this interface are not thread-safe, client is responsible for synchronization</remarks>
    /// </summary>
    public interface ISettingElement : ISchemaElement
    {
        /// <summary>
        /// Gets the setting key.
        /// </summary>
        string Key { get; }

        /// <summary>
        /// Gets the setting value.
        /// </summary>
        string Value { get; }
    }
}
