using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Swis.Tests
{
    /// <summary>
    /// Runs Debian's RabbitMQ broker as a node of its own, listening on 127.0.0.1 on a free port
    /// (account guest, which RabbitMQ admits from the loopback only).
    /// </summary>
    public sealed class RabbitMqFixture : IDisposable
    {
        private readonly Process process;
        private readonly string directory;

        public int Port { get; } = global::Shared.FreePort.OnLoopback();

        public RabbitMqFixture()
        {
            directory = Path.Combine(Path.GetTempPath(), "rabbitmq-test-" + Port);
            Directory.CreateDirectory(directory);
            File.WriteAllText(Path.Combine(directory, "enabled_plugins"), "[].");
            var info = new ProcessStartInfo("/usr/lib/rabbitmq/bin/rabbitmq-server")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            info.EnvironmentVariables["HOME"] = directory;
            // Makes the script run the broker in its own process, so that killing it stops the node.
            info.EnvironmentVariables["RUNNING_UNDER_SYSTEMD"] = "true";
            info.EnvironmentVariables["RABBITMQ_NODENAME"] = "swistest" + Port + "@localhost";
            info.EnvironmentVariables["RABBITMQ_NODE_IP_ADDRESS"] = "127.0.0.1";
            info.EnvironmentVariables["RABBITMQ_NODE_PORT"] = Port.ToString();
            info.EnvironmentVariables["RABBITMQ_DIST_PORT"] = global::Shared.FreePort.OnLoopback().ToString();
            info.EnvironmentVariables["RABBITMQ_MNESIA_BASE"] = Path.Combine(directory, "mnesia");
            info.EnvironmentVariables["RABBITMQ_LOG_BASE"] = Path.Combine(directory, "log");
            info.EnvironmentVariables["RABBITMQ_PID_FILE"] = Path.Combine(directory, "pid");
            info.EnvironmentVariables["RABBITMQ_CONFIG_FILE"] = Path.Combine(directory, "rabbitmq");
            info.EnvironmentVariables["RABBITMQ_ENABLED_PLUGINS_FILE"] = Path.Combine(directory, "enabled_plugins");
            process = new Process { StartInfo = info };
            process.OutputDataReceived += (s, e) => { };
            process.ErrorDataReceived += (s, e) => { };
            process.Start();
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();

            Stopwatch waited = Stopwatch.StartNew();
            while (!Listening())
            {
                if (process.HasExited || waited.Elapsed > TimeSpan.FromSeconds(90))
                    throw new InvalidOperationException("rabbitmq-server did not start");
                Thread.Sleep(500);
            }
        }

        private bool Listening()
        {
            try
            {
                using (new TcpClient("127.0.0.1", Port))
                    return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }

        public void Dispose()
        {
            if (!process.HasExited)
                process.Kill();
            process.WaitForExit(10000);
            process.Dispose();
            try { Directory.Delete(directory, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
        }
    }
}
