/*
 * Holds the process-wide Castle Windsor container behind static methods. The static constructor
 * builds it with a ManualStartFlag, so startable components stay stopped until
 * RunStartableComponents signals the flag. Initialize gathers the domain name and a host
 * configuration and hands them to DiContainer. It then installs a handler that logs any unhandled
 * exception, reports it through the OIP client and exits the process. Resolve,
 * GetOipHandlerInstance and RegisterDependencyContainer all use the shared field, so after CleanUp
 * they see a null container until CreateContainer builds a new one.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.DirectoryServices.ActiveDirectory;
using System.Drawing;
using System.Globalization;
using System.IdentityModel.Tokens;
using System.Reflection;
using System.Security.Authentication;
using Castle.Core.Resource;
using Castle.Facilities.Startable;
using Castle.Windsor;
using Quartz;
using ValteMex.Administration.Common;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.OIP;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.Administration.SystemInfoCollector;
using ValteMex.Administration.Utils.DependencyInjection;
using ValteMex.Logging;
using ValteMex.OrionImprovement.Client;
using Environment = System.Environment;

namespace ValteMex.Administration.Utils
{
    public static class ServiceContainer
    {
        private static readonly Log log = new Log();

        private static IWindsorContainer mainContainer;
        private static StartFlag startFlag;

        static ServiceContainer()
        {
            CreateContainer();
        }

        /// <summary>
        /// Replaces both the flag and the container, without disposing any earlier container.
        /// </summary>
        internal static void CreateContainer()
        {
            startFlag = new ManualStartFlag();
            mainContainer = DiContainer.Create(startFlag);
        }

        public static void Initialize(Action closeAction, IOptions options, bool isAdministrationService, Func<Bitmap> screenShotFunc = null)
        {
            string domainName = GetCurrentDomainName();
            IHostConfiguration hostConfiguration = GetHostConfiguration(options);

            DiContainer.Initialize(mainContainer, closeAction, options, isAdministrationService, domainName, hostConfiguration, screenShotFunc);

            // Each call to Initialize adds another subscription to this handler.
            AppDomain.CurrentDomain.UnhandledException += UnhandledExceptionTrapper;

            log.Debug("ServiceContainer initialized");
        }

        public static void CleanUp()
        {
            if (mainContainer != null)
            {
                // Setting the field to null makes a second CleanUp do nothing.
                mainContainer.Dispose();
                mainContainer = null;
            }
        }

        public static T Resolve<T>() => mainContainer.Resolve<T>();

        public static IOipHandler GetOipHandlerInstance() => mainContainer.Resolve<IOipHandler>();

        public static void RegisterDependencyContainer(Action<IWindsorContainer> registrationAction) => registrationAction(mainContainer);

        public static void RunStartableComponents() => startFlag.Signal();

        private static string GetCurrentDomainName()
        {
            // Only the three exception types below are absorbed, and an empty name is then passed
            // on. Any other error from the domain lookup propagates out of Initialize.
            try
            {
                return Domain.GetCurrentDomain().Name;
            }
            // Mono has no Active Directory lookup and throws NotImplementedException.
            catch (Exception ex) when (ex is ActiveDirectoryOperationException || ex is AuthenticationException || ex is NotImplementedException)
            {
                log.Warn("Failed to get domain name for OIP permission check.");
                return string.Empty;
            }
        }

        private static IHostConfiguration GetHostConfiguration(IOptions options)
        {
            // HasInternetConnection is always true here. DebugI18n is true only when the debugI18n
            // setting is exactly "True", because == on strings is case-sensitive.
            var config = new HostConfiguration
            {
                HostName = Environment.MachineName,
                AppVersion = GetAppVersion(),
                DebugI18n = ConfigurationManager.AppSettings["debugI18n"] == bool.TrueString,
                CurrentCultureInfo = CultureInfo.CurrentCulture,
                HasInternetConnection = true,
                AutoUpdate = new AutoUpdateInfo()
            };

            // With auto-update on, the version stays null. With it off, the metadata gets the
            // running version and IsChecked is set as well.
            config.AutoUpdate.Metadata.Version = null;
            if (!options.AutoUpdate)
            {
                config.AutoUpdate.Metadata.Version = config.AppVersion;
                config.AutoUpdate.IsChecked.Set();
            }

            return config;
        }

        /// <summary>
        /// The finally block exits with code 1 whether the OIP report succeeds, is skipped or
        /// throws.
        /// </summary>
        private static void UnhandledExceptionTrapper(object sender, UnhandledExceptionEventArgs e)
        {
            log.Error(e.ExceptionObject);

            try
            {
                if (OipClient.Instance != null)
                {
                    OipClient.Instance.Event(OipStrings.OrionFalconInstallerName, OipStrings.GeneralHeader, string.Format(OipStrings.UnhandledExceptionWithError, e.ExceptionObject), false, 0);
                }
            }
            catch (Exception ex)
            {
                log.Error("Error during attempt to dump environment data after critical exception", ex);
            }
            finally
            {
                Environment.Exit(1);
            }
        }

        private static Version GetAppVersion()
        {
            var assembly = Assembly.GetExecutingAssembly();
            var version = assembly.GetName().Version;

            if (version.Revision != 0)
                return version;

            return Version.TryParse(FileVersionInfo.GetVersionInfo(assembly.Location).FileVersion, out var fileVersion) ? fileVersion : Version.Parse("1.0.0.0");
        }
    }
}
