namespace ValteMex.Data.Entity.SchemaModel
{
    /// <summary>
    /// Dynamic entity type is an entity type that does not need to be exposed as a managed type. A new argument is constructed/added to all queries that
    /// wish to operate on a dynamic entity type, a user is then allowed to place a predicate on this argument to filter the type
    /// </summary>
    public interface IEntityArgument: ISchemaElement
    {
        /// <summary>
        /// Type of the argument added to queries over a dynamic entity type.
        /// </summary>
        string ArgumentType { get; }
    }
}
