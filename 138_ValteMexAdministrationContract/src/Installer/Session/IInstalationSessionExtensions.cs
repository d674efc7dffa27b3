/*
 * Extension that tells whether a session is a fresh installation: any workflow type other than
 * Upgrade counts as fresh, and a null session throws ArgumentNullException.
 */
using System;
using ValteMex.Administration.Contract.ObjectModel;

namespace ValteMex.Administration.Contract.Installer.Session
{
    public static class IInstalationSessionExtensions
    {
        public static bool IsFreshInstallation(this IInstallationSession installationSession)
        {
            if (installationSession == null)
            {
                throw new ArgumentNullException(nameof(installationSession));
            }

            return installationSession.InstallationWorkflowType != InstallationWorkflow.Upgrade;
        }
    }
}
