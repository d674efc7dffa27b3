/*
 * Exposes one read-only string, Identifier, for a discovered poller.
 */
namespace ValteMex.Interfaces.Common.Models.Discovery
{
    public interface IDiscoveredPollerIdentifier
    {
        string Identifier { get; }
    }
}
