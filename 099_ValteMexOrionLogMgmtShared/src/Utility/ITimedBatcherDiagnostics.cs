namespace ValteMex.Orion.LogMgmt.Shared.Utility
{
	/// <summary>
	/// Hooks called as a batch queue grows or shrinks.
	/// </summary>
	public interface ITimedBatcherDiagnostics
	{
		void QueueLengthIncreased();
		void QueueLengthDecreased();
	}
}
