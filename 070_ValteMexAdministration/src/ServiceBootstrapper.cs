/*
 * Entry points for each way the services can be hosted, all built on ServiceContainer.
 * StartServices initializes the container with true as its flag, starts the resolved IServices and
 * runs the startable components. The in-process and silent variants go through the private
 * Initialize instead. It passes false, registers the AppDomain handlers and also runs the
 * installer engine and auto-update steps. Where services are returned as IDisposable, the caller
 * owns them and must dispose them to stop hosting.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.ServiceProcess;
using System.Threading.Tasks;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Host;
using ValteMex.Administration.Installer;
using ValteMex.Administration.Installer.Services;
using ValteMex.Administration.Utils;
using ValteMex.Logging;

namespace ValteMex.Administration
{
    internal static class ServiceBootstrapper
    {
        internal static IDisposable StartServices(Action closeAction, IOptions options)
        {
            // Unlike the private Initialize, this path runs neither the installer engine nor the
            // auto-update step.
            ServiceContainer.Initialize(closeAction, options, true);
            var services = GetServices();
            services.Start();
            ServiceContainer.RunStartableComponents();
            return services;
        }

        internal static void StartWindowsService(IOptions options)
        {
            // The service is built without IServices; AdministrationService resolves them itself
            // on its start thread.
            ServiceBase.Run(new AdministrationService(options));
        }

        internal static IDisposable StartInProcessAsService(Action closeAction, IOptions options, Func<Bitmap> screenShotFunc = null)
        {
            Initialize(closeAction, options, screenShotFunc);
            var services = GetServices();
            services.StartInProcessAsService();

            return services;
        }

        internal static IDisposable StartInProcess(out Func<IDictionary<string, object>, Task> appFunc, Action closeAction, IOptions options, Func<Bitmap> screenShotFunc = null)
        {
            Initialize(closeAction, options, screenShotFunc);
            var services = GetServices();
            // The out delegate comes from the started services, so it is only assigned once
            // StartInProcess has run.
            appFunc = services.StartInProcess();

            return services;
        }

        /// <summary>
        /// asyncAutoUpdate is passed unchanged to IAutoUpdateEngine.Update.
        /// </summary>
        internal static void StartSilent(Action closeAction, IOptions options, bool asyncAutoUpdate = true)
        {
            Initialize(closeAction, options, autoUpdate: asyncAutoUpdate);
        }

        internal static void StartSilentCentralizedUpgrade(Action closeAction, IOptions options)
        {
            Initialize(closeAction, options);
        }

        private static void Initialize(Action closeAction, IOptions options, Func<Bitmap> screenShotFunc = null, bool autoUpdate = true)
        {
            AppDomainUtils.Initialize();
            ServiceContainer.Initialize(closeAction, options, false, screenShotFunc);
            // The installer engine is initialized before auto-update runs, and a failure in either
            // step is logged and does not stop the bootstrap.
            InitInstaller();
            StartAutoUpdate(autoUpdate);
        }

        private static IServices GetServices()
        {
            return ServiceContainer.Resolve<IServices>();
        }

        private static void StartAutoUpdate(bool async)
        {
            try
            {
                ServiceContainer.Resolve<IAutoUpdateEngine>()
                    .Update(async);
            }
            catch (Exception e)
            {
                // This path logs the full exception, whereas the installer path below logs only
                // its message.
                new Log().Error("Autoupdate engine failed to initialize. Error: ", e);
            }
        }

        private static void InitInstaller()
        {
            try
            {
                ServiceContainer.Resolve<IInstallerEngine>().Init();
            }
            catch (Exception e)
            {
                new Log().Error($"Skipping installer engine initialization. Error: {e.Message}");
            }
        }
    }
}
