using System;
using System.Diagnostics;
using System.IO;
using Shared;
using Xunit;

namespace AdministrationService.Tests
{
    [Collection(nameof(ServiceOptions))]
    public class SilentRunTests
    {
        [Fact]
        public void ARepairStartedFromTheCommandLineReportsOnTheConsoleThatOrionIsNotInstalled()
        {
            // "-Repair" makes the container (DiContainer) register 074's repair runner, which Main runs.
            var (exitCode, console, _) = Run("-Repair", Environment.NewLine);

            Assert.Equal(1, exitCode);
            var lines = console.Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            Assert.Contains("Repair initiated", lines);
            Assert.Contains("Repair failed. Orion is not installed", lines);
            Assert.EndsWith(Environment.NewLine + "Press any key...", console.TrimEnd());
        }

        [Fact]
        public void ASilentCentralizedUpgradeStartedFromTheCommandLineReportsThatNoAdministrationServiceAnswers()
        {
            // "-SilentCentralizedUpgrade" installs 074's centralized upgrade runner; the main poller, which
            // the service reads from the database, is named on the command line. No administration
            // service listens on this machine; the clients load the installation's certificate first.
            global::Tests.Shared.OrionCertificate.Ensure();
            var (exitCode, console, _) = Run("-SilentCentralizedUpgrade -MainPollerHostname=127.0.0.1", string.Empty);

            // The first step's failure is reported on the console; the step that then logs the main
            // poller's session state fails the same way, and its failure leaves the run.
            Assert.Equal(1, exitCode);
            var lines = console.Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            Assert.Contains("Silent Centralized Upgrade installation started.", lines);
            Assert.Contains("Connection refused", lines);
        }

        [Fact]
        public void AnOfflinePreStageStartedFromTheCommandLineFindsNoPreparedInstallersAndLogsWhy()
        {
            // "-PreStageOffline" registers 074's pre-stage runner; its error goes to the log only.
            var (exitCode, console, log) = Run("-PreStageOffline", Environment.NewLine);

            Assert.Equal(1, exitCode);
            Assert.Contains("Starting pre-stage for offline environment", console);
            Assert.EndsWith("Press any key...", console.TrimEnd());
            Assert.Contains("SilentOfflinePreStageRunner - Error occured during pre-staging offline environment" + Environment.NewLine +
                "System.InvalidOperationException: The path to prepared installers does not exist.", log);
        }

        [Fact]
        public void AConfirmedUninstallStartedFromTheCommandLineStopsAtTheProductCatalogThatNoHostServes()
        {
            // "-Uninstall" registers 074's uninstall runner. The catalog's host is the "ci" stage's (the
            // shipped config's), at the BitsURI given: a port where nothing listens. The user confirms.
            var catalogHost = $"http://127.0.0.1:{FreePort.OnLoopback()}";
            var (exitCode, console, log) = Run("-Uninstall -CatalogStage=ci -BitsURI=" + catalogHost, "y" + Environment.NewLine);

            // The catalog's failure leaves the runner before its closing keypress and ends the process.
            Assert.Equal(1, exitCode);
            var lines = console.Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            Assert.Contains("Uninstallation started", lines);
            Assert.Contains("Press (y) to proceed with the uninstallation or (n) to cancel.", lines);
            Assert.Contains(lines, l => l.EndsWith("UninstallationManager - Uninstall initiated"));
            Assert.DoesNotContain("Press any key to exit", lines);
            Assert.Contains("Downloading product catalog model from " + catalogHost + "/catalog.json", log);
            Assert.Contains("Product catalog download failed. System.Net.WebException: Error: ConnectFailure (Connection refused)", log);
            Assert.Contains("Cannot retrieve Product Catalog from any source", log);
        }

        /// <summary>
        /// Starts the program as its users do (mono bin/ValteMex.Administration.exe with the option) over
        /// the test run's registry, types the input, and returns its exit code, its console and what it
        /// added to its log file.
        /// </summary>
        private static (int, string, string) Run(string args, string input)
        {
            string bin = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(SilentRunTests).Assembly.Location), "..", "..", "..", "bin"));
            string logFile = Path.Combine(bin, "Logs", "ValteMex.Administration.log");
            long logStart = File.Exists(logFile) ? new FileInfo(logFile).Length : 0;
            var psi = new ProcessStartInfo("mono", "\"" + Path.Combine(bin, "ValteMex.Administration.exe") + "\" " + args)
            {
                UseShellExecute = false,
                WorkingDirectory = bin,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            };
            psi.EnvironmentVariables["MONO_REGISTRY_PATH"] = ServiceOptions.RegistryPath;
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (var program = Process.Start(psi))
            {
                var console = program.StandardOutput.ReadToEndAsync();
                program.StandardInput.Write(input);
                program.StandardInput.Close();
                if (!program.WaitForExit(120000))
                {
                    program.Kill();
                }
                program.WaitForExit();

                using (var stream = new FileStream(logFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                {
                    // A log that rolled over meanwhile is read from its start.
                    stream.Position = stream.Length < logStart ? 0 : logStart;
                    return (program.ExitCode, console.Result, new StreamReader(stream).ReadToEnd());
                }
            }
        }
    }
}
