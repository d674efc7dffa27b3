namespace ValteMex.Data.Entity.SchemaModel
{
    /// <summary>
    /// Represents 'one or more', 'zero or more', 'zero or one', 'one' cardinality of associated end relationship
    /// </summary>
    public enum Cardinality
    {
        /// <summary>
        /// There are zero or one instances at this relationship end.
        /// </summary>
        ZeroOrOne = 0,

        /// <summary>
        /// There is exactly one instance at this relationship end.
        /// </summary>
        One = 1,

        /// <summary>
        /// There are zero or many instances at this relationship end.
        /// </summary>
        ZeroToMany,

        /// <summary>
        /// There are a minimum of one instances at this relationship end.
        /// </summary>
        OneToMany
    }
}
