/*
 * Factory contract that builds one download request for one or more resources, with or without
 * explicit download options.
 */
using ValteMex.Administration.Common.ObjectModel;

namespace ValteMex.Administration.Common.Installer
{
    public interface IDownloadRequestFactory
    {
        IDownloadRequest BuildDownloadRequest(DownloadOptions downloadOptions, params DownloadResource[] files);
        IDownloadRequest BuildDownloadRequest(params DownloadResource[] files);
    }
}
