/*
 * Builds the command line used to restart the installer after an auto-update, starting from the
 * original arguments and rewriting or appending options in turn. On a scalability engine role, the
 * main poller host name is written into the arguments, replacing any existing MainPollerHostname
 * value. A WorkflowType option is appended from the installation session when the options carry
 * none. A SESSIONID option is appended from oipClient when the string lacks one. Each step works
 * on the string produced by the step before it.
 */
using Castle.Core.Internal;
using JetBrains.Annotations;
using ValteMex.Administration.Common.Installer.Session;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Contract.Installer;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.OrionImprovement.Client;
using System.Text.RegularExpressions;

namespace ValteMex.Administration.Installer
{
    [UsedImplicitly]
    public class AutoUpdateArgumentsProvider : IAutoUpdateArgumentsProvider
    {
        private readonly IOptions options;
        private readonly IMainPollerHostNameProvider mainPollerHostNameProvider;
        private readonly IInstallationSession installationSession;
        private readonly IServerRoleProvider serverRoleProvider;
        private readonly IOipClient oipClient;

        public AutoUpdateArgumentsProvider(IOptions options, IMainPollerHostNameProvider mainPollerHostNameProvider,
            IInstallationSession installationSession, IServerRoleProvider serverRoleProvider, IOipClient oipClient)
        {
            Require.NotNull(options, "options");
            Require.NotNull(mainPollerHostNameProvider, "mainPollerHostNameProvider");
            Require.NotNull(installationSession, nameof(installationSession));
            Require.NotNull(serverRoleProvider, nameof(serverRoleProvider));
            Require.NotNull(oipClient, nameof(oipClient));

            this.options = options;
            this.mainPollerHostNameProvider = mainPollerHostNameProvider;
            this.installationSession = installationSession;
            this.serverRoleProvider = serverRoleProvider;
            this.oipClient = oipClient;
        }
        
        /// <summary>
        /// Returns OriginalArgs unchanged when no step applies: for example "-a" on a non-engine
        /// role, with WorkflowType already set and no session id, stays "-a".
        /// </summary>
        public string PrepareArguments()
        {
            string arguments = options.OriginalArgs;

            if (serverRoleProvider.InstallationRole.IsScalabilityEngine)
            {
                string mainPollerHostName = mainPollerHostNameProvider.GetMainPollerHostName();

                // A null or empty host name leaves any MainPollerHostname value already in the
                // arguments as it was.
                if (!mainPollerHostName.IsNullOrEmpty())
                {
                    arguments = AddOrReplaceMainPollerHostName(arguments, mainPollerHostName);
                }
            }
            // The appended value is the session's InstallationWorkflowType, formatted by string
            // interpolation.
            if (!options.WorkflowType.HasValue)
            {
                arguments += $" -{"WorkflowType"}={installationSession.InstallationWorkflowType}";
            }

            // This is a case-sensitive substring test over the whole string, so SESSIONID
            // appearing anywhere, even inside another value, prevents the append.
            if (!arguments.Contains("SESSIONID") && !oipClient.SessionID.IsNullOrEmpty())
            {
                // Replacing is not required as we need only original value for session id
                arguments += " -SESSIONID=" + oipClient.SessionID;
            }
            
            return arguments;
        }

        private string AddOrReplaceMainPollerHostName(string argumentsToReboot, string mainPollerHostName)
        {
            const string option = "MainPollerHostname";
            // The pattern matches the option name, '=', and all following non-space characters,
            // case-insensitively, so the value is taken to end at the first space. Example:
            // "-MainPollerHostname=old -x" with host "new" becomes "-MainPollerHostname=new -x".
            // Every match is replaced.
            string regex = $"{option}=[^ ]*";
            if (Regex.IsMatch(argumentsToReboot, regex, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant))
            {
                string replacement = $"{option}={mainPollerHostName}";
                return Regex.Replace(argumentsToReboot, regex, replacement,
                    RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
            }

            // option is not present in the original argumentsToReboot
            return argumentsToReboot + $" -{option}={mainPollerHostName}";
        }
    }
}
