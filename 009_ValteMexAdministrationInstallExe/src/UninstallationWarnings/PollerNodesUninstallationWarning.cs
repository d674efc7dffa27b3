/*
 * Builds an uninstallation warning for an additional or free poller that still has nodes assigned
 * to it in the database. The warning lists each node and explains what happens to it. GetMessage
 * asks the server type detector for the type, then reads the nodes assigned to this host name. It
 * returns null when the type does not match, when no nodes are assigned, or when an unexpected
 * error occurs. A SQL or connection string failure returns the fixed error text instead, so the
 * user is still told to check the nodes.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Installer.Session;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.DataProviders.Exceptions;

namespace ValteMex.Administration.InstallExecutor.UninstallationWarnings
{
    public class PollerNodesUninstallationWarning : IUninstallationWarning
    {
        private readonly IOrionServerTypeDetector orionServerTypeDetector;
        private readonly IHostConfiguration hostConfiguration;
        private readonly IOrionDbDataProvider orionDbDataProvider;
        private readonly ILogger logger;

        /// <summary>
        /// Shown to the user only for SQL or connection string failures. For other failures it is
        /// only logged.
        /// </summary>
        private const string exceptionMessage = "Error while checking nodes assigned to this polling engine. Ensure the polling engine has no assigned nodes before continuing.";

        public PollerNodesUninstallationWarning(IOrionServerTypeDetector orionServerTypeDetector,
            IHostConfiguration hostConfiguration, IOrionDbDataProvider orionDbDataProvider,
            ILoggerFactory loggerFactory)
        {
            Require.NotNull(orionServerTypeDetector, nameof(orionServerTypeDetector));
            Require.NotNull(hostConfiguration, nameof(hostConfiguration));
            Require.NotNull(orionDbDataProvider, nameof(orionDbDataProvider));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.orionServerTypeDetector = orionServerTypeDetector;
            this.hostConfiguration = hostConfiguration;
            this.orionDbDataProvider = orionDbDataProvider;
            this.logger = loggerFactory.Create(this);
        }

        public string GetMessage()
        {
            try
            {
                // The detector is called once for each comparison, so on a server that is not an
                // AdditionalPoller it is queried twice.
                if (orionServerTypeDetector.GetOrionServerType().ServerType == OrionServerType.AdditionalPoller
                    || OrionServerType.FreePoller
                        == orionServerTypeDetector.GetOrionServerType().ServerType)
                {
                    logger.Info($"Checking if the current poller has assigned nodes.");
                    var assignedNodes = orionDbDataProvider.GetPollerNodes(hostConfiguration.HostName);

                    // An empty node list gives no warning and falls through to return null.
                    if (assignedNodes.Any())
                    {
                        // Every appended line ends with a line break. For nodes A and B the text
                        // is the heading, A, B and then the advice, on four lines.
                        var message = new StringBuilder();
                        message.AppendLine("The current polling engine manages the following nodes:");
                        assignedNodes.ForEach((x) => { message.AppendLine(x); });
                        message.AppendLine("If you continue with the uninstallation, these nodes will be assigned to the main polling engine with a status of 'Unmanaged'. You can go to Settings > Manage Nodes to reassign them before you continue.");
                        // The same built text is both logged and returned.
                        logger.Info(message.ToString());
                        return message.ToString();
                    }
                }
            }
            catch (Exception e) when (e is SqlException || e is InvalidConnectionStringException)
            {
                logger.Error(exceptionMessage, e);
                return exceptionMessage;
            }
            catch (Exception e)
            {
                logger.Error(exceptionMessage, e);
            }

            return null;
        }
    }
}
