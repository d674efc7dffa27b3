using System;
using System.Collections.Concurrent;

namespace ValteMex.Administration.Downloader
{
	internal class DownloadState
	{
		public long ContentLength { get; set; }
		public string Destination { get; set; }
		public Uri Url { get; set; }
		public int Progress
		{
			get
			{
				// A zero ContentLength returns 0 here, which avoids a division by zero.
				if (ContentLength == 0)
					return 0;
				// Multiplying before dividing keeps the long arithmetic exact: 250 of 1000 bytes
				// gives 25000 / 1000 = 25.
				return (int)(TotalBytesRead * 100 / ContentLength);
			}
		}

		public long TotalBytesRead { get; set; }
		public ConcurrentQueue<Exception> Exceptions { get; set; }
		public DateTime DownloadStarted { get; set; }
		public int Retries { get; set; }
		public bool Cancel { get; set; }
	}
}
