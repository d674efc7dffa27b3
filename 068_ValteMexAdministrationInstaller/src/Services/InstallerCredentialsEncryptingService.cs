/*
 * Moves each known credential into its encrypted config-file element. For each alias, the password
 * is taken first from the credential options and otherwise from the plain element in the config
 * file. Whichever value is found is encrypted into the "_encrypted" sibling through the config
 * file handler. When neither source has a value, an existing encrypted element leads to a removal
 * call. Each alias is handled on its own, and each store or removal saves the file.
 */
namespace ValteMex.Administration.Installer.Services
{
    using System;

    using ValteMex.Administration.Contract.Installer;
    using ValteMex.Administration.Contract.Logger;
    using ValteMex.Administration.Contract.Utils;
    using ValteMex.Administration.Utils;

    public class InstallerCredentialsEncryptingService : IInstallerCredentialsEncryptingService
    {
        private readonly IInstallerCredentialEncryptingAliases credentialEncryptingAliases;
        private readonly ICredentialCommandsProvider credentialCommandsProvider;
        private readonly ILogger logger;
        private readonly IConfigFileEncryptionHandler configFileEncryptionHandler;

        public InstallerCredentialsEncryptingService(
            ICredentialCommandsProvider credentialCommandsProvider,
            IInstallerCredentialEncryptingAliases credentialEncryptingAliases,
            Func<Type, ILogger> loggerFactory,
            IConfigFileEncryptionHandler configFileEncryptionHandler)
        {
            Require.NotNull(credentialCommandsProvider, nameof(credentialCommandsProvider));
            Require.NotNull(credentialEncryptingAliases, nameof(credentialEncryptingAliases));
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(configFileEncryptionHandler, nameof(configFileEncryptionHandler));

            this.credentialEncryptingAliases = credentialEncryptingAliases;
            this.configFileEncryptionHandler = configFileEncryptionHandler;
            this.credentialCommandsProvider = credentialCommandsProvider;
            this.logger = loggerFactory(GetType());
        }

        public void EncryptCredentials()
        {
            // Passwords given as options are looked up by alias key and take priority over values
            // already in the config file.
            var passwordsFromCommand = this.credentialCommandsProvider.GetFromOptions();

            foreach (var credentialAlias in this.credentialEncryptingAliases.CredentialAliases)
            {
                string credential;
                // The alias value is the XPath of the plain element; the handler builds the
                // encrypted path from it.
                var encryptedXpath = credentialAlias.Value;

                // When the options supply this alias, the config file's plain value is never read.
                if (passwordsFromCommand.TryGetValue(credentialAlias.Key, out credential))  // Save encrypted password from command to ConfigFile
                {
                    this.configFileEncryptionHandler.SetEncryptedPassword(encryptedXpath, credential);
                    this.logger.Info("Saved encrypted password from command to element " + encryptedXpath + " in ConfigFile.");
                    continue;
                }

                // Only null counts as absent; an empty string is encrypted and stored like any
                // other value.
                var configFilePassword = this.configFileEncryptionHandler.GetDecryptedPassword(encryptedXpath);
                if (configFilePassword != null)  // Save encrypted password from ConfigFile to ConfigFile
                {
                    // The plain element stays in place; only the encrypted copy is written.
                    this.configFileEncryptionHandler.SetEncryptedPassword(encryptedXpath, configFilePassword);
                    this.logger.Info("Saved encrypted password from ConfigFile to element " + encryptedXpath + " in ConfigFile.");
                    continue;
                }

                // Reached only when neither source gave a password; this reads the "_encrypted"
                // sibling.
                if (this.configFileEncryptionHandler.GetEncryptedPassword(encryptedXpath) != null)  // Remove old encrypted password
                {
                    this.configFileEncryptionHandler.RemoveEncryptedPassword(encryptedXpath);
                    this.logger.Info("Removed old encrypted password - " + encryptedXpath + "_encrypted.");
                }
            }
        }
    }
}
