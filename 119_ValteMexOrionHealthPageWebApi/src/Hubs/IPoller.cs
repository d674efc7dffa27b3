/*
 * Exposes one read-only flag telling whether the poller is stopped.
 */
namespace ValteMex.Orion.HealthPage.WebApi.Hubs
{
    public interface IPoller
    {
        bool IsStopped { get; }
    }
}
