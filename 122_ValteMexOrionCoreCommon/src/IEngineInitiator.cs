/*
 * Contract for initializing an engine on a named server and later updating its information,
 * optionally including job engine throttle info.
 */
namespace ValteMex.Orion.Core.Common
{
    public interface IEngineInitiator
    {
        string ServerName { get; }

        void InitializeEngine();
        void UpdateInfo(bool updateJobEngineThrottleInfo);
    }
}
