using System;
using System.Diagnostics;
using System.IO;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Utils;

namespace ValteMex.Administration.InstallExecutor.Executors.ConfigWizard
{
    /// <summary>
    /// Starts ConfigurationWizard.exe from the core install folder, or registers it under RunOnce
    /// to start after the reboot.
    /// </summary>
    public class ConfigWizardRunner : IConfigWizardRunner
    {
        private const string ConfigWizardProcessName = "ConfigurationWizard";
        private const string RunOnceValueName = "OrionConfigurationWizard";

        private readonly IOrionConfigurationProvider orionConfigurationProvider;
        private readonly IProcessProvider processProvider;
        private readonly IRebootHelper rebootHelper;
        private readonly IOptions options;
        private readonly ILogger log;

        public ConfigWizardRunner(IOrionConfigurationProvider orionConfigurationProvider, IProcessProvider processProvider,
            IRebootHelper rebootHelper, IOptions options, Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(orionConfigurationProvider, nameof(orionConfigurationProvider));
            Require.NotNull(processProvider, nameof(processProvider));
            Require.NotNull(rebootHelper, nameof(rebootHelper));
            Require.NotNull(options, nameof(options));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.orionConfigurationProvider = orionConfigurationProvider;
            this.processProvider = processProvider;
            this.rebootHelper = rebootHelper;
            this.options = options;
            log = loggerFactory(GetType());
        }

        public void Run()
        {
            Run(new ConfigWizardStartOptions { IsSilentMode = options.IsSilentMode, ConfigFile = options.ConfigFile });
        }

        public void Run(ConfigWizardStartOptions startOptions)
        {
            Require.NotNull(startOptions, nameof(startOptions));

            var path = GetConfigWizardPath();
            if (path == null)
            {
                return;
            }

            var arguments = GetArguments(startOptions);
            log.Info($"Starting {path} {arguments}");
            try
            {
                var process = processProvider.CreateProcess();
                process.StartInfo = new ProcessStartInfo(path, arguments) { UseShellExecute = false };
                process.Start();
            }
            catch (Exception ex)
            {
                log.Error($"Failed to start {path}.", ex);
            }
        }

        public void ScheduleRun()
        {
            var path = GetConfigWizardPath();
            if (path == null)
            {
                return;
            }

            rebootHelper.AddRunOnceKeyCommand(RunOnceValueName, $"\"{path}\"");
        }

        public bool IsCwInitiated()
        {
            return Process.GetProcessesByName(ConfigWizardProcessName).Length > 0;
        }

        private string GetConfigWizardPath()
        {
            if (!orionConfigurationProvider.TryGetInstallPath(out var installPath) || string.IsNullOrEmpty(installPath))
            {
                log.Error("Core install path is not in the registry; the Configuration Wizard cannot be started.");
                return null;
            }

            return Path.Combine(installPath, ConfigWizardProcessName + ".exe");
        }

        private static string GetArguments(ConfigWizardStartOptions startOptions)
        {
            if (!startOptions.IsSilentMode)
            {
                return string.Empty;
            }

            var arguments = $"/silent \"{startOptions.ConfigFile}\"";
            return startOptions.IsCentralizedUpgrade ? arguments + " /centralizedupgrade" : arguments;
        }
    }
}
