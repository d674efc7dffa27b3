using System;
using System.Collections.Generic;

namespace ValteMex.MessageBus.Contract
{
    /// <summary>
    /// This supplies broker addresses that may change over the connection's lifetime.
    /// </summary>
    public interface IMessageBusTopologyProvider
    {
        /// <summary>
        /// Each call returns the current snapshot. Callers should fetch it again after
        /// HostAddressesChanged rather than caching it.
        /// </summary>
        IReadOnlyCollection<string> GetHostAddresses();

        /// <remarks>
        /// We are not using <see cref="EventHandler{TEventArgs}"/> as an explicit
        /// contract. This assembly should remain otherwise empty except for defining
        /// the required classes/interfaces to simplify future transition to another
        /// message bus (Kafka).
        /// </remarks>
        event EventHandler<EventArgs> HostAddressesChanged;
    }
}
