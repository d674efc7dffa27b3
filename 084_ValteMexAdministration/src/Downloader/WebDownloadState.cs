using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Threading.Tasks;

namespace ValteMex.Administration.Downloader
{
	/// <summary>
	/// State of one web download: the request, the destination stream and the writes still
	/// pending on it.
	/// </summary>
	internal class WebDownloadState : DownloadState
	{
		public DownloaderArguments Arguments { get; set; }

		public FileStream DestinationStream { get; set; }

		public WebDownloader Instance { get; set; }

		public HttpWebRequest WebRequest { get; set; }

		public ConcurrentDictionary<long, Task> Writes { get; set; }

		public long TaskCounter { get; set; }

		public long LastAttemptBytes { get; set; }

		public Exception CriticalFailure { get; set; }

		public bool OldFileName { get; set; }
	}

	/// <summary>
	/// One read buffer handed from a read to its write.
	/// </summary>
	internal struct WebDownloadAsync
	{
		public WebDownloadState State;

		public byte[] Bytes;

		public long TaskNumber;

		public int BytesToWrite;
	}

	public enum DownloadSpeedUnits
	{
		Bytes,
		KiloBytes,
		MegaBytes
	}
}
