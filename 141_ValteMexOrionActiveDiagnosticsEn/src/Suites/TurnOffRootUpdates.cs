/*
 * Lists the three states of a root updates setting, not configured, enabled or disabled, stored as
 * 0, 1 and 2.
 */
namespace ValteMex.Orion.ActiveDiagnostics.Engine.Suites
{
    public enum TurnOffRootUpdates
    {
        NotConfigured = 0,
        Enabled = 1,
        Disabled = 2
    }
}
