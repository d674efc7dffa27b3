/*
 * Contract mapping an InstallationWorkflow value to its InstallationPlugin, and listing all
 * workflow plugins as a read-only collection.
 */
using System.Collections.Generic;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.ObjectModel;

namespace ValteMex.Administration.Common.Installer.Session.Workflow
{
    public interface IWorkflowProvider
    {
        InstallationPlugin GetWorkflow(InstallationWorkflow workflow);
        IReadOnlyCollection<InstallationPlugin> GetAllWorkflows();
    }
}
