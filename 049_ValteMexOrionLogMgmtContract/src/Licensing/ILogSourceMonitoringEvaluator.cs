/*
 * Reports by node ID whether a node is monitored, under an identifying Key.
 */
namespace ValteMex.Orion.LogMgmt.Contract.Licensing
{
    public interface ILogSourceMonitoringEvaluator
    {
        string Key { get; }

        bool IsNodeMonitored(int nodeId);
    }
}
