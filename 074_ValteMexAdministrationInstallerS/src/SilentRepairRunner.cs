/*
 * Runs a repair through the repair manager and maps the outcome to an exit code: 0 on success and
 * 1 on any exception. A failing exception is passed to the logger and its message is also printed
 * to the console.
 */
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using System;

namespace ValteMex.Administration.Installer.Silent
{
    public class SilentRepairRunner : ISilentRepairRunner
    {
        private readonly IRepairManager repairManager;
        private readonly ILogger logger;

        public SilentRepairRunner(IRepairManager repairManager, ILoggerFactory loggerFactory)
        {
            Require.NotNull(repairManager, nameof(repairManager));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.repairManager = repairManager;
            logger = loggerFactory.Create(this);
        }

        public int Repair()
        {
            Console.WriteLine("Repair initiated");
            
            try
            {
                repairManager.Repair();
                return 0;
            }
            catch (Exception ex)
            {
                logger.Error("Repair failed.", ex);
                Console.WriteLine("Repair failed. " + ex.Message);
                return 1;
            }
            finally
            {
                // The finally block runs after either return, so the method waits for a key press
                // even when the repair succeeds.
                Console.WriteLine("\nPress any key...");
                Console.ReadKey();
            }
        }
    }
}
