/*
 * Base for the client classes: holds the connection and its server service proxy. The proxy is
 * captured once at construction, so the connection must already be open.
 */
using System;

using ValteMex.Netflow.FastBit.Contract;

namespace ValteMex.Netflow.FastBit.Client
{
    public abstract class FastBitConnectionClient
    {
        protected readonly INTAFastBitServerService serverService;
        protected readonly IFastBitConnection connection;

        public FastBitConnectionClient(IFastBitConnection connection)
        {
            if (connection == null)
                throw new ArgumentNullException("connection");

            this.connection = connection;
            // This dereferences ServerService, which is null until the connection is opened, so
            // constructing a client earlier throws here.
            this.serverService = connection.ServerService.Instance;
        }
    }
}
