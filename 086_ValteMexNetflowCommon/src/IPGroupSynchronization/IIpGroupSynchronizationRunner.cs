/*
 * A single-method contract that runs a delayed IP group synchronization.
 */
namespace ValteMex.Netflow.Common.IPGroupSynchronization
{
    public interface IIpGroupSynchronizationRunner
    {
        void RunDelayedSynchronization();
    }
}
