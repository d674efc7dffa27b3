/*
 * Workflow kinds with explicit numbers. All is 0, so an unset field means All, and None is 5.
 */
namespace ValteMex.Administration.Contract.ObjectModel
{
    public enum InstallationWorkflow
    {
        All = 0,
        ExpressInstall = 1,
        AdvancedInstall = 2,
        Upgrade = 3,
        Poller = 4,
        None = 5,
        ServerMove = 6,
        EngineMove = 7,
        NpmBackground = 8
    }
}
