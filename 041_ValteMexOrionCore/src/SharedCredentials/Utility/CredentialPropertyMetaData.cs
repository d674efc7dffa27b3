using System.Reflection;

namespace ValteMex.Orion.Core.SharedCredentials.Utility
{
    /// <summary>
    /// Stores information about credential property
    /// </summary>
    public class CredentialPropertyMetaData
    {
        /// <summary>
        /// Gets or sets Property Info
        /// </summary>
        public PropertyInfo Property { get; set; }

        /// <summary>
        /// Gets or sets if property contains encrypted data
        /// </summary>
        public bool IsEncrypted { get; set; }
    }
}
