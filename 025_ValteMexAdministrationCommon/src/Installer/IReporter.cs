/*
 * Each reporter names one destination through PublishDestination: console, UI or centralized
 * upgrade.
 */
namespace ValteMex.Administration.Common.Installer
{
    public enum PublishDestination
    {
        Console,
        Ui,
        CentralizedUpgrade
    }

    public interface IReporter
    {
        PublishDestination PublishDestination { get; }
    }
}
