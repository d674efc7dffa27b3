/*
 * Adds four settable properties to DownloadState: two byte counts, a name format string and a
 * flag.
 */
namespace ValteMex.Administration.Downloader
{
	// ReSharper disable once ClassNeverInstantiated.Global
	internal class WcfDownloadState : DownloadState
	{
		public long LastRetryBytes { get; set; }

		public long DestinationLength { get; set; }

		public string OldNameFormat { get; set; }

		public bool UseLegacyMethod { get; set; }
	}
}
