/*
 * Removes the web site during uninstall, as one step reported through an observable of installer
 * messages. Execute builds an observable that reads the site's physical path from the registry and
 * reports it through the OIP handler. It removes the site only on main-poller or
 * additional-website servers. A failed removal yields one Error message, after which the sequence
 * completes. Publish means nothing runs until Connect is called, and SubscribeOn moves that work
 * onto the injected scheduler.
 */
using System;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Microsoft.Win32;
using ValteMex.Administration.Common.OIP;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.InstallExecutor.InstallMessages;
using ValteMex.Administration.Utils;
using ValteMex.Administration.Utils.Registry;
using System.Reactive.Subjects;
using System.Runtime.CompilerServices;
using ValteMex.Administration.Common.Installer.Session;

[assembly:InternalsVisibleTo("ValteMex.Administration.InstallExecutor.Tests")]
namespace ValteMex.Administration.InstallExecutor.Executors.Uninstall
{
    internal class WebsiteUninstallExecutor : ExecutorBase
    {
        private readonly ILogger log;
        private readonly IWebSiteManager webSiteManager;
        private readonly IScheduler rxScheduler;
        private readonly IRegistryProvider registryProvider;
        private readonly IOipHandler oipHandler;
        private readonly IOrionServerTypeDetector orionServerTypeDetector;
        private readonly IOptions options;

        public WebsiteUninstallExecutor(ITranslator translator, Func<Type, ILogger> loggerFactory, IScheduler rxScheduler, IWebSiteManager webSiteManager, IRegistryProvider registryProvider, IOipHandler oipHandler, IOrionServerTypeDetector orionServerTypeDetector, IOptions options)
            : base(translator)
        {
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(rxScheduler, nameof(rxScheduler));
            Require.NotNull(webSiteManager, nameof(webSiteManager));
            Require.NotNull(registryProvider, nameof(registryProvider));
            Require.NotNull(oipHandler, nameof(oipHandler));
            Require.NotNull(orionServerTypeDetector, nameof(orionServerTypeDetector));
            Require.NotNull(options, nameof(options));

            log = loggerFactory(GetType());
            this.webSiteManager = webSiteManager;
            this.rxScheduler = rxScheduler;
            this.registryProvider = registryProvider;
            this.oipHandler = oipHandler;
            this.orionServerTypeDetector = orionServerTypeDetector;
            this.options = options;
        }

        /// <summary>
        /// A failed removal does not raise OnError: observers get an Error-typed message with
        /// translated text, then OnCompleted, so the caller decides whether to stop. Because
        /// Publish shares one subscription, observers attached after Connect may miss these
        /// messages.
        /// </summary>
        public override IConnectableObservable<InstallExecutorMessage> Execute()
        {
            return Observable.SubscribeOn(Observable.Create<InstallExecutorMessage>(observer =>
            {
                log.Info($"Start removing Web Site : {Constants.WebsiteName}");
                string siteWebRoot = GetWebRootDirFromRegistry();
                oipHandler.SendEvent(OipStrings.UninstallationHeader, $"Website uninstaller called. WebSite directory '{siteWebRoot}'.");
                var serverType = orionServerTypeDetector.GetOrionServerType().ServerType;
                if (OrionServerType.MainPoller == serverType || OrionServerType.AdditionalWebsite == serverType)
                {
                    // The last argument is true unless this is a non-legacy full uninstall.
                    // Uninstall=false gives true, Uninstall=true with LegacyMode=false gives
                    // false, and LegacyMode=true always gives true.
                    if (!webSiteManager.RemoveWebSite(Constants.WebsiteName, siteWebRoot, !options.Uninstall || options.LegacyMode))
                    {
                        var message = "Website uninstallation failed.";
                        log.Error(message);
                        observer.OnNext(new InstallExecutorMessage
                        {
                            EventType = InstallExecutorEventType.Error,
                            Message = translator.Translate(message)
                        });
                    }
                }
                else
                    log.Debug($"Website removing skipped because ServiceType is {serverType}");

                observer.OnCompleted();

                // Disposing the subscription only writes a debug line; the removal work has
                // already run synchronously inside the subscribe function.
                return Disposable.Create(() => log.Debug("Website uninstall executor has unsubscribed"));
            }), rxScheduler).Publish();
        }

        public override void Abort()
        {
        }

        /// <summary>
        /// The boolean returned by TryGetValueAsString is ignored, so the method returns whatever
        /// the out parameter holds. The log prints "not found" when that value is null or empty,
        /// and the value is read from a fixed Wow6432Node subkey.
        /// </summary>
        private string GetWebRootDirFromRegistry()
        {
            string siteWebRoot = null;
            log.Debug("Getting web site physical path from registry");
            const string subKey = @"Software\Wow6432Node\ValteMex.Net\ValteMex 2002\Orion";
            registryProvider.TryGetValueAsString(subKey, "Web Root Dir", out siteWebRoot);
            log.Debug($"Web site physical path is : {(!string.IsNullOrEmpty(siteWebRoot) ? siteWebRoot : "not found")}");
            return siteWebRoot;
        }
    }
}
