using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Snmp.Tests
{
    /// <summary>
    /// Runs Debian's snmpd on 127.0.0.1 on a free UDP port (or the given one) with its own
    /// configuration: community "public" and the SNMPv3 user "tester" (SHA / AES).
    /// </summary>
    public class SnmpdFixture : IDisposable
    {
        public const string User = "tester", AuthPassword = "authpass123", PrivacyPassword = "privpass123";

        /// <summary>
        /// A switch's bridge forwarding table (BRIDGE-MIB dot1dTpFdbTable, which Debian's snmpd lacks):
        /// MAC 00:11:22:33:44:55 learned (3) on bridge port 3.
        /// </summary>
        public const string BridgeTable =
            "override 1.3.6.1.2.1.17.4.3.1.1.0.17.34.51.68.85 octet_str 0x001122334455\n" +
            "override 1.3.6.1.2.1.17.4.3.1.2.0.17.34.51.68.85 integer 3\n" +
            "override 1.3.6.1.2.1.17.4.3.1.3.0.17.34.51.68.85 integer 3\n";

        private readonly Process process;
        private readonly string directory;

        public int Port { get; }

        public SnmpdFixture() : this(0)
        {
        }

        protected SnmpdFixture(int port, string extraConfig = "")
        {
            using (var probe = new UdpClient(new IPEndPoint(IPAddress.Loopback, port)))
                Port = ((IPEndPoint)probe.Client.LocalEndPoint).Port;
            directory = Path.Combine(Path.GetTempPath(), "snmpd-test-" + Port);
            Directory.CreateDirectory(directory);
            string conf = Path.Combine(directory, "snmpd.conf");
            File.WriteAllText(conf,
                $"agentAddress udp:127.0.0.1:{Port}\n" +
                "rocommunity public 127.0.0.1\n" +
                $"createUser {User} SHA \"{AuthPassword}\" AES \"{PrivacyPassword}\"\n" +
                $"rouser {User} authpriv\n" +
                $"[snmp] persistentDir {directory}\n" + extraConfig);
            var ready = new ManualResetEventSlim();
            var info = new ProcessStartInfo("/usr/sbin/snmpd", $"-f -Lo -C -c {conf}")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            info.EnvironmentVariables["MIBS"] = "";
            process = new Process { StartInfo = info };
            process.OutputDataReceived += (s, e) => { if (e.Data != null && e.Data.Contains("NET-SNMP version")) ready.Set(); };
            process.ErrorDataReceived += (s, e) => { };
            process.Start();
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            if (!ready.Wait(TimeSpan.FromSeconds(15)))
                throw new InvalidOperationException("snmpd did not start");
        }

        public void Dispose()
        {
            if (!process.HasExited)
                process.Kill();
            process.WaitForExit(5000);
            process.Dispose();
            try { Directory.Delete(directory, true); } catch (IOException) { }
        }
    }
}
