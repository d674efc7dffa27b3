using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using ValteMex.Orion.Common;
using Xunit;

namespace AdministrationService.Tests
{
    [Collection(nameof(ServiceOptions))]
    public class ProgramTests
    {
        [Fact]
        public void TheServiceStartedWithNoServiceLooksForItsLocalEngineInTheConfiguredDatabaseAndWaits()
        {
            // The test run's registry store is a fresh machine's (no improvement program source) but for
            // the Orion configuration, which names a SQL Server on this machine where nothing listens.
            string registry = ServiceOptions.RegistryPath;
            int port = global::Shared.FreePort.OnLoopback();
            OrionConfiguration.SetCoreSetting("ConnectionString", $"Data Source=127.0.0.1,{port};Initial Catalog=NetPerfMon;User ID=sa;Password=secret;Connect Timeout=1");

            // As its users start it: mono bin/ValteMex.Administration.exe -noservice (here at trace level).
            string bin = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(ProgramTests).Assembly.Location), "..", "..", "..", "bin"));
            var psi = new ProcessStartInfo("mono", "\"" + Path.Combine(bin, "ValteMex.Administration.exe") + "\" -noservice -LogLevel=Trace")
            {
                UseShellExecute = false,
                WorkingDirectory = bin,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            };
            psi.EnvironmentVariables["MONO_REGISTRY_PATH"] = registry;
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            var output = new StringBuilder();
            var waiting = new ManualResetEventSlim();
            using (var program = Process.Start(psi))
            {
                try
                {
                    program.OutputDataReceived += (s, e) =>
                    {
                        lock (output)
                        {
                            output.AppendLine(e.Data);
                        }
                        if (e.Data != null && e.Data.Contains("DB is not ready"))
                        {
                            waiting.Set();
                        }
                    };
                    program.BeginOutputReadLine();
                    Assert.True(waiting.Wait(TimeSpan.FromMinutes(2)), output.ToString());
                }
                finally
                {
                    if (!program.HasExited)
                    {
                        program.Kill();
                    }
                    program.WaitForExit();
                    OrionConfiguration.SetCoreSetting("ConnectionString", string.Empty);
                }
            }

            // The lookup reached SQL Server through the configured connection string and failed there;
            // the service logs that its engine is not in the database yet and keeps waiting.
            string log;
            lock (output)
            {
                log = output.ToString();
            }
            Assert.Contains(@"Could not find registry key (view Default) LocalMachine\Software\ValteMex\Orion\Improvement\IsExternal", log);
            Assert.Contains("Checking local engine in DB", log);
            Assert.Contains("Error getting OrionServerId for machine '" + Environment.MachineName + "'", log);
            Assert.Contains("System.Data.SqlClient.SqlException", log);
            Assert.DoesNotContain("No connectionstring provider specified", log);
            Assert.DoesNotContain("Press any key", log);
        }
    }
}
