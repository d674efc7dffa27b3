/*
 * A Quartz job that runs WebsiteMaintenance.exe from the install location read from the registry
 * settings. It waits up to the timeout, then logs success or the non-zero exit code, or kills the
 * process if it is still running. Its logger and settings are resolved from ServiceContainer on
 * each execution. Every exception is logged here, so none reaches Quartz.
 */
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.SystemInfoCollector;
using ValteMex.Administration.Utils;
using Quartz;
using System;
using System.Diagnostics;
using System.IO;

namespace ValteMex.Administration.Orion.WebsiteMaintenance
{
    internal class WebsiteMaintenanceJob : IJob
    {
        /// <summary>
        /// 600000 ms is ten minutes.
        /// </summary>
        private const int timeoutMs = 600000;

        public void Execute(IJobExecutionContext context)
        {
            var logger = ServiceContainer.Resolve<ILoggerFactory>().Create(this);

            try
            {
                var registrySettingsWrapper = ServiceContainer.Resolve<IRegistrySettingsWrapper>();
                logger.Info("Starting website maintenance");
                var process = Process.Start(Path.Combine(registrySettingsWrapper.GetInstallLocation(), "WebsiteMaintenance.exe"));

                if (process.WaitForExit(timeoutMs))
                {
                    if (process.ExitCode == 0)
                    {
                        logger.Info("Website maintenance finished successfully");
                    }
                    else
                    {
                        logger.Warn($"Website maintenance finished with exit code {process.ExitCode}");
                    }
                }
                else
                {
                    logger.Warn("Website maintenance hasn't finished in time and will be terminated.");
                    // After a kill no exit code is logged.
                    process.Kill();
                }
            }
            catch (Exception ex)
            {
                logger.Error("Error in website maintenance scheduled job execution", ex);
            }
        }
    }
}
