/*
 * Turns a server's pre-install state into a user-facing explanation of why the server cannot take
 * part in the upgrade. The text goes through the translator with the server name as the {0}
 * argument.
 */
using ValteMex.Administration.Contract.AdminService.Session;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.CentralizedUpgrade
{
    public class ConnectionErrorDetailsProvider : IConnectionErrorDetailsProvider
    {
        private readonly ITranslator translator;

        public ConnectionErrorDetailsProvider(ITranslator translator)
        {
            Require.NotNull(translator, nameof(translator));
            this.translator = translator;
        }

        public string GetConnectionErrorDetails(InstallationSessionOrionServer server)
        {
            // Each case returns directly, so exactly one text is produced per call.
            switch (server.PreInstallState)
            {
                case OrionServerPreInstallState.LocalInstallationIsRunning:
                    return translator.Translate(
                        "The Platform Installer is running locally on server {0}. You must either complete or cancel the upgrade on server {0} before this Orion Deployment upgrade can continue.",
                        server.Name);
                case OrionServerPreInstallState.Failed:
                    return translator.Translate(
                        "Failed to connect to server {0}. Verify that server {0} is reachable from the active main polling engine and that the ValteMex Administration Service is running. If ValteMex Administration Service is not running, make sure that .NET 4.8 is installed on server {0}.",
                        server.Name);
                case OrionServerPreInstallState.NotUpdatable:
                    // For NotUpdatable, a message already stored on the server takes priority over
                    // the generic translated text. A null or empty message falls through to the
                    // generic text.
                    if (!string.IsNullOrEmpty(server.Message))
                    {
                        return server.Message;
                    }

                    return translator.Translate(
                        "Server {0} cannot be upgraded. Unable to calculate the upgrade path for server {0} due to product inconsistencies between the main polling engine and {0}.",
                        server.Name);
                case OrionServerPreInstallState.Unknown:
                    // Unknown uses a text with no placeholder, so no server name is passed.
                    return translator.Translate("The state of the host is unknown.");
                default:
                    // Any other state returns an empty string rather than null, meaning no
                    // details.
                    return string.Empty;
            }
        }
    }
}
