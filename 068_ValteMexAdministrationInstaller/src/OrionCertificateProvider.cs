/*
 * Replaces the Orion server certificate on this machine with one fetched from the main poller's
 * SWIS service. ReinstallCertificate takes web console credentials from options in silent mode and
 * from the UI credentials provider otherwise. It then resolves the main poller host, removes the
 * current certificate and installs the downloaded bytes. A username written as ".\name" is
 * rewritten with the computer's domain before the request, and a SWIS authentication failure
 * becomes an InvalidUsernameOrPasswordException.
 */
using System;
using System.DirectoryServices.ActiveDirectory;

using ValteMex.Administration.Common.Exceptions;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Contract.Installer;
using ValteMex.Administration.Installer.Utils;
using ValteMex.Administration.Installer.WebApi.Models;

using IOptions = ValteMex.Administration.Common.Options.IOptions;
using ILogger = ValteMex.Administration.Contract.Logger.ILogger;
using System.ServiceModel.Security;
using ValteMex.Administration.Utils;
using ValteMex.Administration.Utils.Extensions;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.Installer
{
    public class OrionCertificateProvider : IOrionCertificateProvider
    {
        private readonly IOrionServerCertificateManager certificateManager;
        private readonly IWebConsoleCredentialsProvider webConsoleCredentialsProvider;
        private readonly IMainPollerHostNameProvider mainPollerHostNameProvider;
        private readonly ISwisCertificateProvider swisCertificateProvider;
        private readonly IOptions options;
        private readonly ILogger logger;

        public OrionCertificateProvider(
            IOrionServerCertificateManager certificateManager,
            IWebConsoleCredentialsProvider webConsoleCredentialsProvider,
            IMainPollerHostNameProvider mainPollerHostNameProvider,
            ISwisCertificateProvider swisCertificateProvider,
            IOptions options,
            Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(certificateManager, nameof(certificateManager));
            Require.NotNull(webConsoleCredentialsProvider, nameof(webConsoleCredentialsProvider));
            Require.NotNull(mainPollerHostNameProvider, nameof(mainPollerHostNameProvider));
            Require.NotNull(swisCertificateProvider, nameof(swisCertificateProvider));
            Require.NotNull(options, nameof(options));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.certificateManager = certificateManager;
            this.webConsoleCredentialsProvider = webConsoleCredentialsProvider;
            this.mainPollerHostNameProvider = mainPollerHostNameProvider;
            this.swisCertificateProvider = swisCertificateProvider;
            this.options = options;
            logger = loggerFactory(GetType());
        }

        public void ReinstallCertificate()
        {
            string userName;
            string password;

            if (options.IsSilentMode)
            {
                userName = options.WebConsoleUserName;
                password = options.WebConsolePassword;
            }
            else
            {
                // If no credentials were set from the UI, the ?. leaves both the username and the
                // password null.
                userName = webConsoleCredentialsProvider.OrionWebConsoleCredentials?.Username.ConvertIntoString();
                password = webConsoleCredentialsProvider.OrionWebConsoleCredentials?.Password.ConvertIntoString();
            }

            string serverName = mainPollerHostNameProvider.GetMainPollerHostName();

            // The current certificate is removed before the fetch, so if the fetch or the install
            // throws, no certificate remains installed.
            UninstallCertificate();
            InstallCertificate(serverName, userName, password);
        }

        public void UninstallCertificate()
        {
            logger.Debug("Removing orion certificate.");
            certificateManager.RemoveCertificate();
        }

        /// <summary>
        /// Any exception other than the matched authentication failure reaches the caller
        /// unchanged.
        /// </summary>
        private void InstallCertificate(string serverName, string userName, string password)
        {
            logger.Info($"Getting Orion Certificate from SWIS");

            try
            {
                var formattedUsername = FormatUsername(userName);
                byte[] certificate = swisCertificateProvider.GetCertificate(serverName, formattedUsername, password);

                logger.Info($"Orion Certificate: installing, bytes received {certificate.Length}");

                certificateManager.InstallCertificate(certificate);

                logger.Info($"Orion Certificate was successfully installed from SWIS");
            }
            catch (MessageSecurityException ex) when (ex.InnerException?.Message.Contains("Invalid username or password") == true)
            {
                logger.Warn("Invalid username or password when trying to install certificate");
                throw new InvalidUsernameOrPasswordException("Invalid username or password");
            }
        }

        /// <summary>
        /// Returns the username unchanged unless it starts with ".\"; a null username also passes
        /// through, because the ?. comparison is not true. With the computer domain "corp.local",
        /// ".\admin" becomes "corp.local\admin".
        /// </summary>
        private string FormatUsername(string providedUsername)
        {
            if (providedUsername?.StartsWith(@".\") != true)
            {
                return providedUsername;
            }

            logger.Info(@"Provided username starts with .\ . Trying to get current computer domain.");

            Domain computerDomain;

            try
            {
                // Domain.GetComputerDomain throws when the machine is not joined to a domain, and
                // in that case the original ".\" username is kept.
                computerDomain = Domain.GetComputerDomain();
            }
            catch (Exception)
            {
                logger.Error("Error while getting current computer domain. Using provided username.");
                return providedUsername;
            }

            string formattedUsername = $@"{computerDomain.Name}\{providedUsername.Substring(2)}";
            logger.Info($"Using formatted for current domain username: {formattedUsername}");

            return formattedUsername;
        }
    }
}
