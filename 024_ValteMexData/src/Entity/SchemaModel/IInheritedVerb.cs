namespace ValteMex.Data.Entity.SchemaModel
{
    /// <summary>
    /// Represents a verb inherited from a base entity type
    /// </summary>
    public interface IInheritedVerb: IEntityVerb
    {
        /// <summary>
        /// Gets the verb as declared on the base type
        /// </summary>
        IEntityVerb OriginalVerb { get; }
    }
}
