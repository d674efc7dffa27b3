/*
 * Allows an installer only when the server role stored in the installation session maps to one of
 * the installation types the condition model allows. The role is read each time CanBeInstalled
 * runs, not in the constructor, so it must be loaded into the session before conditions are
 * evaluated, or evaluation throws.
 */
using System;
using System.Linq;
using ValteMex.Administration.Contract.Exceptions;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Utils;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.InstallExecutor.InstallerConditions
{
    public class InstallationTypeInstallCondition : IInstallerCondition
    {
        private readonly IInstallationSession installationSession;
        private readonly InstallationType[] allowedInstallationTypes;

        public InstallationTypeInstallCondition(InstallationTypeCondition model, IInstallationSession installationSession)
        {
            Require.NotNull(model, "model");
            Require.NotNull(installationSession, "installationSession");

            this.installationSession = installationSession;
            // The allowed types are kept as the model's array and are searched with Contains on
            // every evaluation.
            allowedInstallationTypes = model.Allowed;
        }

        public ConditionResult CanBeInstalled()
        {
            if (installationSession.InstallationRole == null)
            {
                // A missing role ends evaluation with an exception rather than a NotAllow, so the
                // caller sees the failure instead of a silently skipped installer.
                throw new InstallationTypeNotLoadedException("Undetected Orion server type.");
            }

            var detectedServerType = ToLegacyInstallationType(installationSession.InstallationRole.ServerType);

            return allowedInstallationTypes.Contains(detectedServerType)
                ? ConditionResult.Allow
                : ConditionResult.NotAllow;
        }

        /// <summary>
        /// Only three server types have a mapping; any other value throws instead of giving
        /// NotAllow, and the exception leaves CanBeInstalled. For example, AdditionalWebsite
        /// becomes WebOnly and is then looked up in the allowed array.
        /// </summary>
        private InstallationType ToLegacyInstallationType(OrionServerType orionServerType)
        {
            switch (orionServerType)
            {
                case OrionServerType.AdditionalPoller:
                    return InstallationType.Poller;
                case OrionServerType.AdditionalWebsite:
                    return InstallationType.WebOnly;
                case OrionServerType.FreePoller:
                    return InstallationType.Free;
                default:
                    throw new UnsupportedOrionServerTypeException($"Detected unsupported OrionServerType: {orionServerType}.");
            }
        }
    }
}
