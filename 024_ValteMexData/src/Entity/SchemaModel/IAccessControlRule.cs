namespace ValteMex.Data.Entity.SchemaModel
{
    /// <summary>
    /// Represents an access control rule
    /// </summary>
    public interface IAccessControlRule: ISchemaElement
    {
        /// <summary>
        /// Gets action that this rule controls
        /// </summary>
        AccessControlOperations Operations { get; }

        /// <summary>
        /// Gets the right that this rule allows
        /// </summary>
        string Right { get; }
    }
}
