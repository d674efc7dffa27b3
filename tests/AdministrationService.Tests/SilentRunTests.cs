using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using log4net.Appender;
using log4net.Config;
using Shared;
using ValteMex.Administration.Contract.ObjectModel.Exceptions;
using ValteMex.Administration.Installer.Silent;
using ValteMex.Administration.Utils;
using Xunit;

namespace AdministrationService.Tests
{
    [Collection(nameof(ServiceOptions))]
    public class SilentRunTests
    {
        [Fact]
        public void ARepairStartedFromTheCommandLineReportsOnTheConsoleThatOrionIsNotInstalled()
        {
            // "-Repair" makes the container (DiContainer) register 074's repair runner; the installer
            // program that runs it is not in the tree: the test builds the container as the silent
            // starts do (not as the administration service) and runs the repair.
            var options = ServiceOptions.FromCommandLine("-Repair");
            ServiceContainer.CreateContainer();
            ServiceContainer.Initialize(() => { }, options, false);

            var console = new StringWriter();
            var stdout = Console.Out;
            Console.SetOut(console);
            int exitCode;
            try
            {
                exitCode = ServiceContainer.Resolve<ISilentRepairRunner>().Repair();
            }
            finally
            {
                Console.SetOut(stdout);
            }

            Assert.Equal(1, exitCode);
            Assert.Equal(new[] { "Repair initiated", "Repair failed. Orion is not installed", "", "Press any key..." },
                console.ToString().TrimEnd().Split(new[] { Environment.NewLine }, StringSplitOptions.None));
        }

        [Fact]
        public void ASilentCentralizedUpgradeStartedFromTheCommandLineReportsThatNoAdministrationServiceAnswers()
        {
            // "-SilentCentralizedUpgrade" installs 074's centralized upgrade runner; the main poller, which
            // the service reads from the database, is named on the command line. No administration
            // service listens on this machine.
            var options = ServiceOptions.FromCommandLine("-SilentCentralizedUpgrade", "-MainPollerHostname=127.0.0.1");
            ServiceContainer.CreateContainer();
            ServiceContainer.Initialize(() => { }, options, false);

            var console = new StringWriter();
            var stdout = Console.Out;
            Console.SetOut(console);
            SocketException refused;
            try
            {
                // The first step's failure is reported on the console; the step that then logs the
                // main poller's session state fails the same way, and its failure leaves Run.
                refused = Assert.Throws<SocketException>(() => ServiceContainer.Resolve<ISilentRunner>().Run());
            }
            finally
            {
                Console.SetOut(stdout);
            }

            Assert.Equal(SocketError.ConnectionRefused, refused.SocketErrorCode);
            var lines = console.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            Assert.Contains("Silent Centralized Upgrade installation started.", lines);
            Assert.Contains(refused.Message, lines);
        }

        [Fact]
        public void AnOfflinePreStageStartedFromTheCommandLineFindsNoPreparedInstallersAndLogsWhy()
        {
            // "-PreStageOffline" registers 074's pre-stage runner; the installer program's part as above.
            var options = ServiceOptions.FromCommandLine("-PreStageOffline");
            ServiceContainer.CreateContainer();
            ServiceContainer.Initialize(() => { }, options, false);

            // The runner puts only informational lines on the console; its error goes to the log.
            var log = new MemoryAppender();
            BasicConfigurator.Configure(log);
            var console = new StringWriter();
            var stdout = Console.Out;
            Console.SetOut(console);
            int exitCode;
            try
            {
                exitCode = ServiceContainer.Resolve<ISilentOfflinePreStageRunner>().PreStage();
            }
            finally
            {
                Console.SetOut(stdout);
                // The test's log and the console appender that the run switches on.
                var root = ((log4net.Repository.Hierarchy.Hierarchy)log4net.LogManager.GetRepository()).Root;
                foreach (var appender in root.Appenders.Cast<IAppender>().Where(a => a == log || a is ConsoleAppender).ToList())
                {
                    root.RemoveAppender(appender);
                }
            }

            Assert.Equal(1, exitCode);
            Assert.StartsWith("Starting pre-stage for offline environment", console.ToString());
            Assert.EndsWith("Press any key...", console.ToString().TrimEnd());
            var error = log.GetEvents().Single(e => e.RenderedMessage == "Error occured during pre-staging offline environment");
            Assert.IsType<InvalidOperationException>(error.ExceptionObject);
            Assert.StartsWith("The path to prepared installers does not exist.", error.ExceptionObject.Message);
        }

        [Fact]
        public void AConfirmedUninstallStartedFromTheCommandLineStopsAtTheProductCatalogThatNoHostServes()
        {
            // "-Uninstall" registers 074's uninstall runner; the installer program's part as above. The
            // catalog's host is the "ci" stage's, at the BitsURI given: a port where nothing listens.
            var catalogHost = $"http://127.0.0.1:{FreePort.OnLoopback()}";
            var options = ServiceOptions.FromCommandLine("-Uninstall", "-CatalogStage=ci", "-BitsURI=" + catalogHost);
            ServiceContainer.CreateContainer();
            ServiceContainer.Initialize(() => { }, options, false);

            var root = ((log4net.Repository.Hierarchy.Hierarchy)log4net.LogManager.GetRepository()).Root;
            var log = new MemoryAppender();
            BasicConfigurator.Configure(log);
            var console = new StringWriter();
            var stdout = Console.Out;
            var stdin = Console.In;
            Console.SetOut(console);
            // The user confirms at the prompt.
            Console.SetIn(new StringReader("y" + Environment.NewLine));
            try
            {
                // The catalog's failure leaves the runner before its closing keypress.
                Assert.Throws<FailedToGetProductCatalogException>(() => ServiceContainer.Resolve<ISilentUninstallRunner>().Uninstall(false));
            }
            finally
            {
                Console.SetOut(stdout);
                Console.SetIn(stdin);
                // The test's log and the console appender that the run switched on after the prompt.
                foreach (var appender in root.Appenders.Cast<IAppender>().Where(a => a == log || a is ConsoleAppender).ToList())
                {
                    root.RemoveAppender(appender);
                }
            }

            // The console also carries the lines of the console appender that the run switches on.
            var lines = console.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            Assert.Contains("Uninstallation started", lines);
            Assert.Contains("Press (y) to proceed with the uninstallation or (n) to cancel.", lines);
            Assert.Contains(lines, l => l.EndsWith("UninstallationManager - Uninstall initiated"));
            Assert.DoesNotContain("Press any key to exit", lines);
            var events = log.GetEvents();
            Assert.Contains(events, e => e.RenderedMessage == "Downloading product catalog model from " + catalogHost + "/catalog.json");
            // The download's failure is formatted into the message.
            Assert.Contains(events, e => e.RenderedMessage.StartsWith("Product catalog download failed. System.Net.WebException: Error: ConnectFailure (Connection refused)"));
            Assert.Contains(events, e => e.RenderedMessage == "Cannot retrieve Product Catalog from any source");
        }
    }
}
