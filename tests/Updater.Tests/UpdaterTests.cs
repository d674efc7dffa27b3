using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using ValteMex.Administration.Updater;
using Xunit;

namespace Updater.Tests
{
    public class UpdaterTests
    {
        private static readonly string Bin = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(UpdaterTests).Assembly.Location), "..", "..", "..", "bin"));
        private static readonly string LogFile = Path.Combine(Bin, "Logs", "ValteMex.Administration.Updater.log");

        [Fact]
        public void Updater_RespawnsWithItsArgument_ThenStopsTheServiceAndRunsMsiexec_WhichFailHere()
        {
            // The path has a space: the respawned copy must still get it as one argument.
            string dir = Path.Combine(Path.GetTempPath(), "updater test " + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string msi = Path.Combine(dir, "ValteMexAdministration.msi");
            File.WriteAllText(msi, string.Empty);

            string log = Run("InstallerPath=" + msi, "ERROR ValteMex.Administration.Updater.UpdateExecutor - Failed to install SWA service");
            Directory.Delete(dir, true);

            Assert.Contains("Respawned process started with --respawn \"InstallerPath=" + msi + "\"", log);
            Assert.Contains("Starting respawned process", log);
            // No service control manager here: the stop fails, is logged, and the install goes on.
            Assert.Contains("WARN  ValteMex.Administration.Updater.UpdateExecutor - Error occurred during stopping SWA service", log);
            // msiexec is not on this machine: three tries, two retries logged, then the updater gives up.
            string running = "Running: msiexec /i \"" + msi + "\" /quiet /L*V \"" + Path.Combine(Bin, "Logs", "ValteMexAdministration.msi.log") + "\"";
            Assert.Equal(3, Count(log, running));
            Assert.Equal(2, Count(log, "Failed to install SWA service. Retrying..."));
            Assert.Contains("ApplicationName='msiexec'", log);
            Assert.DoesNotContain("SWA installer process finished", log);
        }

        [Fact]
        public void Updater_WithMissingInstaller_FailsBeforeTheServiceIsStopped()
        {
            string msi = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".msi");

            string log = Run("/InstallerPath=" + msi, "Exiting updater after fail");

            Assert.Contains("ERROR ValteMex.Administration.Updater.Program - Failed to update SWA service", log);
            Assert.Contains("Installer file " + msi + " doesn't exist.", log);
            Assert.DoesNotContain("stopping SWA service", log);
            Assert.DoesNotContain("msiexec", log);
        }

        [Fact]
        public void Parameters_TakeOneInstallerPath_NamedInAnyCaseAfterAnyPrefix()
        {
            var parameters = new UpdateParameters();
            parameters.Load(new[] { @"--installerpath=C:\Setup\a=b.msi" });
            Assert.Equal(@"C:\Setup\a=b.msi", parameters.InstallerPath);

            parameters.Load(new[] { "/InstallerPath" });
            Assert.Equal(string.Empty, parameters.InstallerPath);

            var unsupported = Assert.Throws<ApplicationException>(() => parameters.Load(new[] { "/Installer=x.msi" }));
            Assert.Equal("'Installer' argument is not supported.", unsupported.Message);
            var two = Assert.Throws<ArgumentException>(() => parameters.Load(new[] { "InstallerPath=x.msi", "/quiet" }));
            Assert.Equal("args", two.ParamName);
        }

        /// <summary>
        /// Starts the updater as its users do, mono bin/ValteMex.Administration.Updater.exe, and
        /// returns what it and its respawned copy log, once the copy has logged its last line.
        /// </summary>
        private static string Run(string argument, string lastLine)
        {
            long start = File.Exists(LogFile) ? new FileInfo(LogFile).Length : 0;
            var psi = new ProcessStartInfo("mono", "\"" + Path.Combine(Bin, "ValteMex.Administration.Updater.exe") + "\" \"" + argument + "\"")
            {
                UseShellExecute = false
            };
            using (var p = Process.Start(psi))
            {
                Assert.True(p.WaitForExit(60000));
                // The first process only starts its copy.
                Assert.Equal(0, p.ExitCode);
            }

            string log = string.Empty;
            for (int i = 0; i < 600 && !log.Contains(lastLine); i++)
            {
                Thread.Sleep(100);
                log = ReadFrom(start);
            }
            Assert.Contains(lastLine, log);
            return log;
        }

        private static string ReadFrom(long start)
        {
            using (var stream = new FileStream(LogFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            using (var reader = new StreamReader(stream))
            {
                stream.Seek(start, SeekOrigin.Begin);
                return reader.ReadToEnd();
            }
        }

        private static int Count(string text, string part)
        {
            int count = 0;
            for (int i = text.IndexOf(part, StringComparison.Ordinal); i >= 0; i = text.IndexOf(part, i + part.Length, StringComparison.Ordinal))
            {
                count++;
            }
            return count;
        }
    }
}
