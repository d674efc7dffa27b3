/*
 * Maps each installation workflow kind to a single plugin instance, built once when the provider
 * is constructed. The poller plugin gets the injected host name provider. The other plugins take
 * no arguments. Later calls to GetWorkflow return the same stored instance each time.
 */
namespace ValteMex.Administration.Installer.Workflows
{
    using System.Collections.Generic;
    using System.Linq;
    using ValteMex.Administration.Contract.Installer;
    using ValteMex.Administration.Contract.ObjectModel;
    using ValteMex.Administration.Contract.Utils;
    using ValteMex.Administration.Common.ObjectModel;
    using ValteMex.Administration.Common.Installer.Session.Workflow;
    using ValteMex.Administration.Contract.Utils.Extensions;

    public class WorkflowProvider : IWorkflowProvider
    {
        private readonly IMainPollerHostNameProvider mainPollerHostNameProvider;
        /// <summary>
        /// Filled only by RegisterWorkflows and never changed afterwards, so lookups need no
        /// locking.
        /// </summary>
        private readonly Dictionary<InstallationWorkflow, InstallationPlugin> workflows = new Dictionary<InstallationWorkflow, InstallationPlugin>();

        public WorkflowProvider(IMainPollerHostNameProvider mainPollerHostNameProvider)
        {
            Require.NotNull(mainPollerHostNameProvider, nameof(mainPollerHostNameProvider));
            this.mainPollerHostNameProvider = mainPollerHostNameProvider;
            // Registration runs last in the constructor, because the poller plugin needs the host
            // name provider that the previous line stores.
            RegisterWorkflows();
        }

        private void RegisterWorkflows()
        {
            workflows[InstallationWorkflow.Upgrade]      = new UpgradeWorkflowPlugin();
            workflows[InstallationWorkflow.Poller]       = new PollerWorkflowPlugin(mainPollerHostNameProvider);
            workflows[InstallationWorkflow.ExpressInstall]  = new FreshInstallExpressWorkflowPlugin();
            workflows[InstallationWorkflow.AdvancedInstall] = new FreshInstallAdvancedWorkflowPlugin();
        }

        public InstallationPlugin GetWorkflow(InstallationWorkflow workflow)
        {
            // Uses the dictionary indexer, so a workflow kind that was not registered throws
            // KeyNotFoundException instead of returning null.
            return workflows[workflow];
        }

        public IReadOnlyCollection<InstallationPlugin> GetAllWorkflows()
        {
            // Returns the plugin values only, and the workflow kinds are dropped, so callers that
            // need a plugin's kind must use GetWorkflow instead.
            return workflows.Select(x => x.Value).AsReadOnly();
        }
    }
}
