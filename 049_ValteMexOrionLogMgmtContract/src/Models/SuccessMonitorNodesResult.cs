/*
 * Monitor-nodes result that always reports success and carries nothing else.
 */
namespace ValteMex.Orion.LogMgmt.Contract.Models
{
    public class SuccessMonitorNodesResult : IMonitorNodesResult
    {
        public bool Success => true;
    }
}
