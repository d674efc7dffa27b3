namespace ValteMex.Orion.Core.SharedCredentials.Keys
{
    /// <summary>
    /// A marker class for details that vary by ProtectionType in how they control access to a symmetric key
    /// </summary>
    internal abstract class ProtectionDetails
    {
        /// <summary>
        /// Protected constructor so only the concrete detail types can be created.
        /// </summary>
        protected ProtectionDetails() { }
    }
}
