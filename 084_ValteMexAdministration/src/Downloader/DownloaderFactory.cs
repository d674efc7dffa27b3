using System;
using ValteMex.Administration.Common.Installer.Session;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.Downloader;

public class DownloaderFactory : IDownloaderFactory
{
    private readonly IServerRoleProvider serverRoleProvider;
    private readonly Func<IDownloaderControl, IWebDownloader> webDownloaderFactory;
    private readonly Func<IDownloaderControl, IUniversalDownloader> uniDownloaderFactory;

    public DownloaderFactory(IServerRoleProvider serverRoleProvider, Func<IDownloaderControl, IWebDownloader> webDownloaderFactory, Func<IDownloaderControl, IUniversalDownloader> uniDownloaderFactory)
    {
        Require.NotNull((object) serverRoleProvider, nameof (serverRoleProvider));
        Require.NotNull((object) webDownloaderFactory, nameof (webDownloaderFactory));
        Require.NotNull((object) uniDownloaderFactory, nameof (uniDownloaderFactory));
        this.serverRoleProvider = serverRoleProvider;
        this.webDownloaderFactory = webDownloaderFactory;
        this.uniDownloaderFactory = uniDownloaderFactory;
    }

    /// <summary>
    /// A scalability engine gets the universal downloader. Every other role gets the web
    /// downloader.
    /// </summary>
    public IDownloader Create(IDownloaderControl downloaderControl) => !this.serverRoleProvider.InstallationRole.IsScalabilityEngine ? (IDownloader) this.webDownloaderFactory(downloaderControl) : (IDownloader) this.uniDownloaderFactory(downloaderControl);
}
