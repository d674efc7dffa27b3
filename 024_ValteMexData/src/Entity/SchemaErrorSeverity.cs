namespace ValteMex.Data.Entity
{
    /// <summary>
    /// Severity of an error found while reading or resolving a schema
    /// </summary>
    public enum SchemaErrorSeverity
    {
        /// <summary>
        /// Info is numbered after Error, so ordering by numeric value does not follow severity.
        /// </summary>
        Warning = 0,
        Error = 1,
        Info = 2,
    }
}
