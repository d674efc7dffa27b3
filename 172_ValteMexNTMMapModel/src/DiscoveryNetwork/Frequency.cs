/*
 * Recurrence choices: once, daily, weekly, monthly, or custom.
 */
namespace ValteMex.NTM.MapModel.DiscoveryNetwork
{
    public enum Frequency
    {
        Once,
        Daily,
        Weekly,
        Monthly,
        Custom
    }
}
