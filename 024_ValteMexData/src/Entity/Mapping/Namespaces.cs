namespace ValteMex.Data.Entity.Mapping
{
    /// <summary>
    /// Defines constant strings for a number of schema namespaces.
    /// </summary>
    internal static class Namespaces
    {
        #region mapping namespace
        /// <summary>
        /// Mapping namespace.
        /// </summary>
        public const string Mapping = "urn:schemas-microsoft-com:windows:storage:mapping:CS";
        #endregion // mapping namespace
    }
}
