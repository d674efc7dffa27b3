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

        private readonly Process process;
        private readonly string directory;

        public int Port { get; }

        public SnmpdFixture() : this(0)
        {
        }

        protected SnmpdFixture(int port)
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
                $"[snmp] persistentDir {directory}\n");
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
