/*
 * Outcome of a MonitorNodes call, exposing only whether it succeeded.
 */
namespace ValteMex.Orion.LogMgmt.Contract.Models
{
    public interface IMonitorNodesResult
    {
        bool Success { get; }
    }
}
