/*
 * Allows an installer only when the session's current workflow is among the workflow types that
 * the condition model allows. The session and the model use two different enums with matching
 * member names, so CanBeInstalled first maps the session value into the model's enum with
 * CastWorkflowType and then checks it against the allowed array.
 */
using System.Linq;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Utils;
using ValteMex.ReleaseManagement.Model;
using InstallationWorkflow = ValteMex.Administration.Contract.ObjectModel.InstallationWorkflow;
using InstallationWorkflowType = ValteMex.ReleaseManagement.Model.InstallationWorkflowType;

namespace ValteMex.Administration.InstallExecutor.InstallerConditions
{
    public class InstallationWorkflowTypeInstallCondition : IInstallerCondition
    {
        readonly Contract.Installer.Session.IInstallationSession installationSession;
        readonly InstallationWorkflowType[] allowedIstallationWorkflowTypes;

        public InstallationWorkflowTypeInstallCondition(
            InstallationWorkflowTypeCondition installationWorkflowTypeConditionModel,
            Contract.Installer.Session.IInstallationSession installationSession)
        {
            Require.NotNull(installationWorkflowTypeConditionModel, "installationWorkflowTypeConditionModel");
            Require.NotNull(installationSession, "installationSession");

            this.installationSession = installationSession;
            this.allowedIstallationWorkflowTypes = installationWorkflowTypeConditionModel.Allowed;
        }

        public ConditionResult CanBeInstalled()
        {
            // The workflow is read from the session on every call, so the result follows any
            // change to the session made between evaluations.
            var installationWorkflowType = this.CastWorkflowType(this.installationSession.InstallationWorkflowType);

            return
                this.allowedIstallationWorkflowTypes.Contains(installationWorkflowType)
                    ? ConditionResult.Allow
                    : ConditionResult.NotAllow;
        }

        /// <summary>
        /// The mapping goes member by member. Any workflow without a counterpart becomes Invalid
        /// instead of throwing, so such a session gets NotAllow unless the model lists Invalid
        /// among its allowed types.
        /// </summary>
        private InstallationWorkflowType CastWorkflowType(InstallationWorkflow workflow)
        {
            switch (workflow)
            {
                case InstallationWorkflow.Upgrade:
                    return InstallationWorkflowType.Upgrade;
                case InstallationWorkflow.ExpressInstall:
                    return InstallationWorkflowType.ExpressInstall;
                case InstallationWorkflow.AdvancedInstall:
                    return InstallationWorkflowType.AdvancedInstall;
                default:
                    return InstallationWorkflowType.Invalid;
            }
        }
    }
}
