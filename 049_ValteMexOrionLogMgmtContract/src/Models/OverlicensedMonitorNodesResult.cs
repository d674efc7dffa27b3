/*
 * Monitor-nodes result that always fails, reporting available and requested counts.
 */
namespace ValteMex.Orion.LogMgmt.Contract.Models
{
    public class OverlicensedMonitorNodesResult : IMonitorNodesResult
    {
        public int Available { get; set; }

        public int Requested { get; set; }

        public bool Success => false;
    }
}
