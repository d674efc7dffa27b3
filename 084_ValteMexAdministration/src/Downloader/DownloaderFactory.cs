/*
 * Picks the downloader implementation for the current installation: the universal downloader on a
 * scalability engine, and the web downloader otherwise.
 */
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
        Require.NotNull(serverRoleProvider, nameof (serverRoleProvider));
        Require.NotNull(webDownloaderFactory, nameof (webDownloaderFactory));
        Require.NotNull(uniDownloaderFactory, nameof (uniDownloaderFactory));
        this.serverRoleProvider = serverRoleProvider;
        this.webDownloaderFactory = webDownloaderFactory;
        this.uniDownloaderFactory = uniDownloaderFactory;
    }

    /// <summary>
    /// The role is read on every Create call, and the given downloader control is passed to
    /// whichever factory is chosen.
    /// </summary>
    public IDownloader Create(IDownloaderControl downloaderControl) => !this.serverRoleProvider.InstallationRole.IsScalabilityEngine ? this.webDownloaderFactory(downloaderControl) : this.uniDownloaderFactory(downloaderControl);
}
