namespace ValteMex.Data.Entity.SchemaModel
{
    /// <summary>
    /// This provides a backdoor to get the schema from a method call chain that originates from
    /// an enumerable from which you can get to this interface.
    /// </summary>
    public interface ISchemaGetter
    {
        /// <summary>
        /// Returns the schema for the underlying object.
        /// </summary>
        ISchema Schema { get; }
    }
}
