/*
 * Publishes one event that carries a read-only collection of resolved application collisions.
 */
using System.Collections.Generic;
using ValteMex.Netflow.Contracts.IPGroups;

namespace ValteMex.Netflow.Common.IPGroupSynchronization.ExternalSynchronizers
{
    public interface IIpamSynchronizationEventPublisher
    {
        void PublishCollisionsResolvedEvent(IReadOnlyCollection<ApplicationCollision> collisions);
    }
}
