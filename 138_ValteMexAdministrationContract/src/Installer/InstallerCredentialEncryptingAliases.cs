/*
 * Maps six credential alias names, each a constant equal to its own identifier, to slash-separated
 * paths within a silent configuration document. The constants give callers compile-time names for
 * the dictionary keys.
 */
using System.Collections.Generic;

namespace ValteMex.Administration.Contract.Installer
{
    /// <summary>
    /// Tricky way how to define types of credentials.
    /// </summary>
    public class InstallerCredentialEncryptingAliases : IInstallerCredentialEncryptingAliases
    {
        #region Credential Aliases

        public const string DatabaseUserPassword = nameof(DatabaseUserPassword);
        public const string DatabaseAccountPassword = nameof(DatabaseAccountPassword);
        public const string NetFlowUserPassword = nameof(NetFlowUserPassword);
        public const string NetFlowAccountPassword = nameof(NetFlowAccountPassword);
        public const string OrionLogUserPassword = nameof(OrionLogUserPassword);
        public const string OrionLogAccountPassword = nameof(OrionLogAccountPassword);

        #endregion

        /// <summary>
        /// A new dictionary is built for each instance, so changes made by one holder are not seen
        /// by another. For example, the key DatabaseUserPassword maps to the path ending in
        /// Database/UserPassword.
        /// </summary>
        public Dictionary<string, string> CredentialAliases { get; } = new Dictionary<string, string>
        {
            { DatabaseUserPassword, "/SilentConfig/Host/Info/Database/UserPassword" },
            { DatabaseAccountPassword, "/SilentConfig/Host/Info/Database/AccountPassword" },
            { NetFlowUserPassword, "/SilentConfig/Host/Info/NetFlowConfiguration/FlowStorageConfig/UserPassword" },
            { NetFlowAccountPassword, "/SilentConfig/Host/Info/NetFlowConfiguration/FlowStorageConfig/AccountPassword" },
            { OrionLogUserPassword, "/SilentConfig/Host/Info/OrionLogConfiguration/StorageConfig/UserPassword" },
            { OrionLogAccountPassword, "/SilentConfig/Host/Info/OrionLogConfiguration/StorageConfig/AccountPassword" },
        };
    }
}
