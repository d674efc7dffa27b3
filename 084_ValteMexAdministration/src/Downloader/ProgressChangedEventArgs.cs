/*
 * Carries a download's progress value, total size and bytes received for progress events.
 */
namespace ValteMex.Administration.Downloader
{
	public class ProgressChangedEventArgs
	{
		/// <summary>
		/// Set only by the constructor; no range check is made.
		/// </summary>
		public int Progress { get; private set; }

		public long TotalSize { get; private set; }

		public long BytesReceived { get; private set; }

		public ProgressChangedEventArgs(int progress, long totalSize, long bytesReceived)
		{
			Progress = progress;
			TotalSize = totalSize;
			BytesReceived = bytesReceived;
		}
	}
}
