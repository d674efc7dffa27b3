/*
 * Registers the downloader components with a Castle Windsor container through the
 * RegisterTransient and RegisterSingleton helpers, mapping each interface to its implementation.
 * It also registers a factory delegate that produces installer file-transfer proxies.
 */
using System;
using Castle.MicroKernel;
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.SubSystems.Configuration;
using Castle.Windsor;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Installer.Session;
using ValteMex.Administration.Common.Installer.Session.Executors;
using ValteMex.Administration.Common.Utils;
using ValteMex.Administration.Common.WCF;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.Download;
using ValteMex.Administration.Utils;

namespace ValteMex.Administration.Downloader;

public class DownloaderInstaller : IWindsorInstaller
{
    public void Install(IWindsorContainer container, IConfigurationStore store)
    {
      // With no lifestyle given, Windsor's default singleton lifestyle keeps one delegate, bound
      // to the ISwAdminInternalProxyFactoryWrapper resolved when the delegate was first built.
      // Each call of the delegate asks that wrapper for a proxy.
      container.Register(Component.For<Func<IFileTransferServiceProxy>>().UsingFactoryMethod<Func<IFileTransferServiceProxy>>(k => this.InstallerFileTransferServiceProxyFactory(k.Resolve<ISwAdminInternalProxyFactoryWrapper>())));
      container.RegisterTransient<IDownloadTask, ValteMex.Administration.Downloader.DownloadTask>();
      container.RegisterTransient<IDownloadTaskFactory, DownloadTaskFactory>();
      container.RegisterTransient<IWebDownloader, WebDownloader>();
      container.RegisterTransient<IWcfDownloader, WcfDownloader>();
      container.RegisterTransient<IUniversalDownloader, UniversalDownloader>();
      container.RegisterTransient<IDownloaderFactory, DownloaderFactory>();
      container.RegisterTransient<IDownloadRequest, DownloadRequest>();
      container.RegisterTransient<IDownloadRequestFactory, DownloadRequestFactory>();
      container.RegisterTransient<IInstallerPathsProvider, InstallerPathsProvider>();
      container.RegisterTransient<IChecksumVerifier, ChecksumVerifier>();
      container.RegisterTransient<IInstallerAvailabilityChecker, InstallerAvailabilityChecker>();
      container.RegisterSingleton<IDownloadExecutorOptions, DownloadExecutorOptions>();
      container.RegisterSingleton<IOrionWebConfiguration, OrionWebConfiguration>();
      container.RegisterSingleton<IFileDownloadUtils, FileDownloadUtils>();
      container.RegisterSingleton<IDownloaderControlSource, DownloaderControlSource>();
      // The certificate upgrade service from the Download namespace is registered here too, so its
      // dependencies must be resolvable from this container.
      container.RegisterSingleton<IServerCertificateUpgradeService, ServerCertificateUpgradeService>();
    }

    private Func<IFileTransferServiceProxy> InstallerFileTransferServiceProxyFactory(
      ISwAdminInternalProxyFactoryWrapper swAdminInternalProxyFactory)
    {
      // The method-group conversion captures the wrapper instance, so holders of the delegate get
      // proxies without touching the container.
      return new Func<IFileTransferServiceProxy>(swAdminInternalProxyFactory.CreateInstallerFileTransferServiceProxy);
    }
}
