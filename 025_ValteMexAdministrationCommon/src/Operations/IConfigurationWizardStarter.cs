/*
 * Starts the configuration wizard for a given host name.
 */
namespace ValteMex.Administration.Common.Operations
{
    public interface IConfigurationWizardStarter
    {
        void Start(string hostname);
    }
}
