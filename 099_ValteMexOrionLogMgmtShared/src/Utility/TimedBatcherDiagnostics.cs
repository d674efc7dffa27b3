/*
 * Implements the queue length notifications as no-ops.
 */
namespace ValteMex.Orion.LogMgmt.Shared.Utility
{
	public class TimedBatcherDiagnostics : ITimedBatcherDiagnostics
	{
		public void QueueLengthIncreased() { }

		public void QueueLengthDecreased() { }
	}
}
