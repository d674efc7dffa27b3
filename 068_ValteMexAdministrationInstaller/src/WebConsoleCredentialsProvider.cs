/*
 * Holds the Orion web console credentials entered in the UI after converting them to secure
 * strings. OrionWebConsoleCredentials stays null until SetOrionWebConsoleCredentials is called,
 * and each call replaces it.
 */
using System;

using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Installer.WebApi.Models;
using ValteMex.Administration.Utils;
using ValteMex.Administration.Utils.Extensions;

using ILogger = ValteMex.Administration.Contract.Logger.ILogger;

namespace ValteMex.Administration.Installer
{
    public class WebConsoleCredentialsProvider : IWebConsoleCredentialsProvider
    {
        private readonly ILogger logger;

        public OrionWebConsoleCredentials OrionWebConsoleCredentials { get; private set; }

        public WebConsoleCredentialsProvider(Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            logger = loggerFactory(GetType());
        }

        public void SetOrionWebConsoleCredentials(Credentials credentials)
        {
            Require.NotNull(credentials, nameof(credentials));

            // Only the username is logged here; the password is not written to the log.
            logger.Debug($"Setting Orion Web Console credentials from UI for username: {credentials.Username}");

            MakeCredentialsSecure(credentials);
        }

        private void MakeCredentialsSecure(Credentials credentials)
        {
            // Each call creates a new credentials object that replaces any earlier one instead of
            // updating it.
            OrionWebConsoleCredentials = new OrionWebConsoleCredentials
            {
                Username = credentials.Username.ConvertIntoSecureString(),
                Password = credentials.Password.ConvertIntoSecureString()
            };
        }
    }
}
