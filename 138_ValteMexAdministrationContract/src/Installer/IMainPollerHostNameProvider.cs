/*
 * Gets and sets the main poller host name, and reports whether the name was supplied manually.
 */
namespace ValteMex.Administration.Contract.Installer
{
    public interface IMainPollerHostNameProvider
    {
        string GetMainPollerHostName();
        
        bool IsHostnameManuallyProvided();

        void SetMainPollerHostName(string hostName);
    }
}
