/*
 * Runs a silent centralized upgrade and turns its outcome into a process exit code. Run first asks
 * the block handler whether a centralized upgrade session is active or the configuration wizard is
 * unfinished. In either case it prints a message and yields 1 without running any operation.
 * Otherwise the factory's operations run in order. The first exception stops the rest, runs the
 * log operation and then the close operation, and yields 1. closeHandler.Finish runs on every path
 * where no exception escapes.
 */
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.Installer.Services;
using ValteMex.Administration.Installer.Silent.CentralizedUpgrade;
using ValteMex.Administration.Installer.Utils;
using System;

namespace ValteMex.Administration.Installer.Silent
{
    public class SilentCentralizedUpgradeRunner : ISilentRunner
    {
        private readonly ICloseHandler closeHandler;
        private readonly IBlockFalconClientHandler blockFalconClientHandler;
        private readonly ISlientCentralizedUpgradeOperationFactory operationFactory;
        private readonly SystemInterface.IConsole console;

        public SilentCentralizedUpgradeRunner(ICloseHandler closeHandler, IBlockFalconClientHandler blockFalconClientHandler, ISlientCentralizedUpgradeOperationFactory operationFactory, SystemInterface.IConsole console)
        {
            Require.NotNull(closeHandler, nameof(closeHandler));
            Require.NotNull(blockFalconClientHandler, nameof(blockFalconClientHandler));
            Require.NotNull(operationFactory, nameof(operationFactory));
            Require.NotNull(console, nameof(console));
            this.closeHandler = closeHandler;
            this.blockFalconClientHandler = blockFalconClientHandler;
            this.operationFactory = operationFactory;
            this.console = console;
        }

        public int Run()
        {
            LogMessage("Silent Centralized Upgrade installation started.");
            var exitCode = 0;

            // The centralized upgrade check comes before the wizard check, so when both hold only
            // the first message is printed.
            if (this.blockFalconClientHandler.IsBlockedByCentralizedUpgrade)
            {
                LogMessage("ValteMex Installer detected that Centralized Upgrade session is active.");
                exitCode = 1;
            }
            else if (this.blockFalconClientHandler.IsBlockedByConfigurationWizard)
            {
                LogMessage("ValteMex Installer detected that Configuration Wizard was not completed on Main Poller.");
                exitCode = 1;
            }
            else
            {
                exitCode = ExecuteCentralizedUpgrade();
            }

            this.closeHandler.Finish();

            return exitCode;
        }

        private int ExecuteCentralizedUpgrade()
        {
            var exitCode = 0;
            try
            {
                // An exception from one operation skips all later operations and lands in the
                // catch below.
                operationFactory.GetOperations().ForEach(operation => operation.Run());
            }
            catch (Exception e)
            {
                LogMessage(e.Message);
                // This call has no try of its own, so an exception from the log operation
                // propagates out of Run and Finish is not reached.
                operationFactory.GetLogOperation().Run();

                EnsureSessionClose();

                exitCode = 1;
            }
            return exitCode;
        }

        /// <summary>
        /// A failure of the close operation is only printed, so the caller's exit code of 1 stands
        /// either way.
        /// </summary>
        private void EnsureSessionClose()
        {
            try
            {
                operationFactory.GetCloseOperation().Run();
            }
            catch (Exception e)
            {
                LogMessage(e.Message);
            }
        }
        private void LogMessage(string message)
        {
            console.WriteLine(message);
        }
    }
}
