/*
 * Sends one update query to the server. The query is stored at construction, and Execute logs its
 * id and description before passing its id, conditions, update type, product and details to the
 * service.
 */
using ValteMex.Logging;
using ValteMex.Netflow.FastBit.Client.Updating;
using ValteMex.Netflow.FastBit.Contract;

namespace ValteMex.Netflow.FastBit.Client
{
    public sealed class FastBitUpdateData : FastBitConnectionClient
    {
        private readonly FastBitUpdateQuery query;
        public FastBitUpdateData(FastBitUpdateQuery query, IFastBitConnection connection)
            : base(connection)
        {
            this.query = query;
        }

        public void Execute()
        {
            log.DebugFormat("Execute transaction: transaction id: {0}, Description: {1}", query.Id, query.Description);
            serverService.UpdateData(query.Id, query.Conditions, query.UpdateTypeId, query.ProductId, query.Details);
        }

        private static readonly Log log = new Log();
    }
}
