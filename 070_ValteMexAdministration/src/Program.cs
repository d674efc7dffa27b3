/*
 * Process entry point. Main builds the layered options, logs them, sets culture, log level, HTTP
 * connection settings and the certificate validation policy, and then picks a run mode. Any silent
 * mode goes through RunSilent, whose return value becomes the exit code. With -noservice the
 * services run in the console until a key is pressed. Otherwise the process runs as a Windows
 * service until that service stops. The console and service modes return 0.
 */
namespace ValteMex.Administration
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Net;
    using Common.Options;
    using Common.Utils;
    using Common.Utils.Extensions;
    using ValteMex.Administration.Installer.Services;
    using ValteMex.Administration.Installer.Silent;
    using SystemWrapper.Microsoft.Win32;
    using ValteMex.Administration.Utils;
    using ValteMex.Administration.Utils.Registry;
    using ValteMex.Administration.Utils.Helpers;
    using ValteMex.Administration.Utils.Logger;
    using ValteMex.Administration.Utils.Wrappers;
    using SystemWrapper;

    public static class Program
    {
        private static readonly ValteMexLogAdapter log = new ValteMexLogAdapter(typeof(Program));

        [STAThread]
        private static int Main(string[] args)
        {
            AppDomainUtils.Initialize();

            var options = new Options();
            var registry = new RegistryWrap(); 
            var environment = new EnvironmentWrap();

            // The sources are added in this order, and CalculatedOptions is handed the options
            // object being built rather than a separate source.
            options.AddOptionsOverride(new AppConfigOptions());
            options.AddOptionsOverride(new CentralizedOptions());
            options.AddOptionsOverride(new CommandLineOptions(args));
            options.AddOptionsOverride(new RegistryOptions(new RegistryProvider(new RegistryWrap(), type => new ValteMexLogAdapter(type))));
            options.AddOptionsOverride(new CalculatedOptions(options));

            LogOptions("Final Options", options.GetOptionsToLog());
            log.Info(UserInfoUtils.GetUserInfo());
            LocaleConfigurator.SetCultureBaseOnInstalledProductsLocale(registry);
            log.Info($"Selected locale is : {CultureInfo.CurrentUICulture}");
            var logger = new LogManagerWrapper();
            new LogLevelSetter(logger, log).SetLogLevel(options.LogLevel);

            // A null policy is only logged here; the call below then passes 0 in its place.
            if (options.RemoteCertificateValidationPolicy == null)
            {
                log.Error("Error while parsing RemoteCertificateValidationPolicy value");
            }

            // Solves well known .NET agony of low number of working HTTCP calls
            ServicePointManager.Expect100Continue = false;
            // The connection limit is raised to at least the processor count and never lowered: a
            // default of 2 on an 8-core machine becomes 8, while an existing 16 stays 16.
            if (ServicePointManager.DefaultConnectionLimit < Environment.ProcessorCount)
            {
                ServicePointManager.DefaultConnectionLimit = Environment.ProcessorCount;
            }

            ServerCertificateUtils.SetValidationPolicy(options.RemoteCertificateValidationPolicy ?? 0);

            // A silent run (-s, -SilentCentralizedUpgrade, -Uninstall, -Repair, -PreStageOffline) runs the
            // runner the container registers for its option, and its result is the process's exit code.
            if (options.IsSilentMode || options.IsSilentCentralizedUpgradeMode || options.Uninstall || options.Repair || options.PreStageOffline)
            {
                return RunSilent(options);
            }

            if (options.NoService)
            {
                log.Info("Starting as Console App (-noservice)");
                // Disposing the returned services after the key press is what shuts the console
                // host down.
                using (ServiceBootstrapper.StartServices(
                    () => { log.Debug("Attempt to close Console App!"); }, options))
                {
                    Console.WriteLine();
                    Console.WriteLine("Press any key to terminate the application");
                    Console.WriteLine();
                    Console.ReadKey();
                }
            }
            else
            {
                log.Info("Starting as Windows Service");
                // ServiceBase.Run inside this call blocks until the service stops, so "End" is
                // logged only afterwards.
                ServiceBootstrapper.StartWindowsService(options);
            }

            log.Info("End");
            return 0;
        }

        /// <summary>
        /// The options are checked in a fixed priority order. Centralized upgrade wins and uses its
        /// own bootstrap; the rest share StartSilent and then try Uninstall, Repair and
        /// PreStageOffline in turn before falling back to ISilentRunner. For example, with both
        /// -Uninstall and -Repair only the uninstall runs. DiContainer registers each of these
        /// runners only when its option is set, which matches the branch that resolves it.
        /// </summary>
        private static int RunSilent(IOptions options)
        {
            Action closeAction = () => { log.Debug("Attempt to close Console App!"); };
            if (options.IsSilentCentralizedUpgradeMode)
            {
                log.Info("Starting silent centralized upgrade");
                ServiceBootstrapper.StartSilentCentralizedUpgrade(closeAction, options);
                return ServiceContainer.Resolve<ISilentRunner>().Run();
            }

            log.Info("Starting silent run");
            ServiceBootstrapper.StartSilent(closeAction, options);
            if (options.Uninstall)
            {
                return ServiceContainer.Resolve<ISilentUninstallRunner>().Uninstall(options.LegacyMode);
            }

            if (options.Repair)
            {
                return ServiceContainer.Resolve<ISilentRepairRunner>().Repair();
            }

            if (options.PreStageOffline)
            {
                return ServiceContainer.Resolve<ISilentOfflinePreStageRunner>().PreStage();
            }

            return ServiceContainer.Resolve<ISilentRunner>().Run();
        }

        private static void LogOptions(string optionName, IDictionary<string, string> optionsToLog)
        {
            // Produces a header line followed by one line per entry in the form " Key: 'Value'".
            log.Info($"{optionName}\n{string.Join(Environment.NewLine, optionsToLog.Select(kvp => $" {kvp.Key}: '{kvp.Value}'"))}");
        }
    }
}
