/*
 * Declares one bool check of whether the configuration wizard has completed.
 */
namespace ValteMex.Administration.DataProviders
{
    public interface IConfigurationWizardProvider
    {
        bool IsConfigurationWizardCompleted();
    }
}
