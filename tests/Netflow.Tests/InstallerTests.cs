using System;
using System.Diagnostics;
using System.IO;
using System.Xml.Linq;
using ValteMex.Netflow.FastBit.Contract;
using ValteMex.Orion.Common;
using Xunit;

namespace Netflow.Tests
{
    public class InstallerTests
    {
        [Fact]
        public void Installer_WritesServerAndClientConfig_AndReportsTheServiceItCannotRestart()
        {
            // The product configuration of this machine, kept in a registry store of this test's own
            // (set before this process first opens HKLM) that the program also reads.
            string registry = Path.Combine(Path.GetTempPath(), "netflow-registry-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", registry);
            const string connection = "Data Source=127.0.0.1;Initial Catalog=NetPerfMon;User ID=nta;Password=secret";
            OrionConfiguration.SetCoreSetting("ConnectionString", connection);

            string commonData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string dir = Path.Combine(commonData, "ValteMex", "NTA", "FlowStorage");
            if (Directory.Exists(dir))
            {
                File.Delete(Path.Combine(dir, "ServerConfig.xml"));
                File.Delete(Path.Combine(dir, "ClientConfig.xml"));
            }

            // As its users start it: mono bin/InstallNTAFastbitConfigFiles.exe
            string bin = Path.Combine(Path.GetDirectoryName(typeof(InstallerTests).Assembly.Location), "..", "..", "..", "bin");
            var psi = new ProcessStartInfo("mono", "\"" + Path.GetFullPath(Path.Combine(bin, "InstallNTAFastbitConfigFiles.exe")) + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            string output;
            using (var p = Process.Start(psi))
            {
                output = p.StandardOutput.ReadToEnd();
                Assert.True(p.WaitForExit(120000));
                Assert.Equal(0, p.ExitCode);
            }
            Directory.Delete(registry, true);

            // No service control manager here: both failures are reported and the program goes on.
            Assert.Contains("Error stopping netflow storage service", output);
            Assert.Contains("Error starting netflow storage service", output);
            Assert.EndsWith("Success", output.TrimEnd());

            var server = XElement.Load(Path.Combine(dir, "ServerConfig.xml"));
            Assert.Equal(Path.Combine(commonData, @"ValteMex\NTA\FlowStorage\Data"), server.Element("storageBaseDirectory").Value);
            Assert.DoesNotContain("secret", server.Element("sqlServerConnectionString").Value);
            Assert.Equal(connection, FastBitServerConfig.Instance.SqlConnectionString);

            var client = XElement.Load(Path.Combine(dir, "ClientConfig.xml"));
            Assert.Equal(FastBitClientConfig.DefaultServerAddress, client.Element("serverAddress").Value);
        }
    }
}
