/*
 * Declares read-only settings for a plugins path and the WCF host port.
 */
namespace ValteMex.HighAvailability.Contract
{
    public interface IServiceConfig
    {
        string PluginsPath { get; }

        int WcfServiceHostPort { get; }
    }
}
