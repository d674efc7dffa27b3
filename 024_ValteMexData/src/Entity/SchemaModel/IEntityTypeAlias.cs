namespace ValteMex.Data.Entity.SchemaModel
{
    /// <summary>
    /// Represents a entity type alias
    /// </summary>
    /// <remarks>Authors should ensure that 'Alias' is unique throughout the<br/> schema.</remarks>
    public interface IEntityTypeAlias: ISchemaElement, IEntityWithFeatures
    {
        /// <summary>
        /// Method returns an alias for this type.
        /// </summary>
        /// <remarks>
        /// For instance 'system.swnetobject' can be represented by 'Orion.NetObject', in terms of
        /// SWQL is 'orion.NetObject' equivalent to 'system.swnetobject'
        /// </remarks>
        string Alias { get; }


        /// <summary>
        /// An alias can be marked obsolete or internal apart from the type it names.
        /// </summary>
        bool IsObsolete { get; }
        string ObsolescenceReason { get; }
        bool IsInternal { get; }
    }
}
