/*
 * Holds a node's bridge ID, a record ID and its port items, set after construction because no
 * constructor is declared; PortItems is null until assigned.
 */
using System.Collections.Generic;
using ValteMex.Topology.Pollers.Results;

namespace ValteMex.NTM.Data.Models.Topology
{
    public class StpEntry : PollingEntry
    {
        #region Properties

        public int ID { get; set; }
        public int NodeID { get; set; }

        public string BridgeID { get; set; }

        public IEnumerable<SpanningTreePortItem> PortItems { get; set; }

        #endregion
    }
}
