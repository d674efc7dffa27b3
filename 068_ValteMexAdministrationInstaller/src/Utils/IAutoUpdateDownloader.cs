/*
 * Declares one cancellable download with retries for the given installer metadata, returning a
 * string result.
 */
using System.Threading;
using ValteMex.Administration.ProductCatalog.Model.Metadata;

namespace ValteMex.Administration.Installer.Utils
{
	public interface IAutoUpdateDownloader
	{
		string DownloadWithRetry(InstallerMetadata installer, CancellationToken ctoken);
	}
}
