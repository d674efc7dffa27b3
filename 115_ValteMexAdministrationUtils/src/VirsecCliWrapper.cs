/*
 * Runs the vsp-cli executable under the current installation folder to start or stop Virsec. Start
 * and Stop each pass one argument to Execute. Execute refreshes the session's configuration,
 * builds the executable path, runs it hidden and blocks until it exits. A failed start or a
 * non-zero exit code becomes an exception, which Start and Stop log and swallow, so callers never
 * learn of a failure.
 */
namespace ValteMex.Administration.Utils
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using ValteMex.Administration.Contract.Installer.Session;
    using ValteMex.Administration.Contract.Logger;
    using ValteMex.Administration.Contract.Utils;

    public class VirsecCliWrapper : IVirsecCliWrapper
    {
        private const string VspCliPath = @"VSP\bin";
        private readonly IInstallationSession installationSession;
        private readonly ILogger logger;
        public VirsecCliWrapper(IInstallationSession installationSession, Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(installationSession, nameof(installationSession));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.logger = loggerFactory.Invoke(typeof(VirsecCliWrapper));
            this.installationSession = installationSession;
        }

        /// <summary>
        /// Refresh runs before InstallPath is read, so the path reflects current installation data;
        /// for example, InstallPath C:\App gives C:\App\VSP\bin\vsp-cli.exe.
        /// </summary>
        private void Execute(string arguments)
        {
            var currentConfiguration = this.installationSession.CurrentOrionConfiguration;
            currentConfiguration.Refresh();

            this.logger.Debug("Installation folder of Orion is " + currentConfiguration.InstallPath);

            string fileName = Path.Combine(currentConfiguration.InstallPath, VspCliPath, "vsp-cli.exe");

            this.logger.Debug("Virsec installation folder is " + fileName);

            // UseShellExecute must be false for CreateNoWindow to take effect, so no console
            // window appears.
            Process cli = new Process
            {
                StartInfo = new ProcessStartInfo
                {
                    Arguments = arguments,
                    FileName = fileName,
                    WindowStyle = ProcessWindowStyle.Hidden,
                    CreateNoWindow = true,
                    UseShellExecute = false
                }
            };

            try
            {
                this.logger.Info("Running " + cli.StartInfo.WorkingDirectory + "/" + cli.StartInfo.FileName + " " + cli.StartInfo.Arguments);
                cli.Start();
            }
            catch (Win32Exception ex)
            {
                throw new Exception(
                    "Could not start Virsec cli process. Check if " + cli.StartInfo.WorkingDirectory + "/"
                    + cli.StartInfo.FileName + " exists.",
                    ex);
            }

            // WaitForExit has no timeout, so the caller waits as long as the cli runs; any
            // non-zero exit code then throws.
            cli.WaitForExit();
            if (cli.ExitCode != 0)
            {
                throw new Exception(
                    string.Format(
                        "Process {0} exited with exit code {1}.",
                        cli.StartInfo.FileName,
                        cli.ExitCode));
            }
        }

        /// <summary>
        /// Any failure, including a null install path, is logged as an error and not rethrown.
        /// </summary>
        public void Start()
        {
            this.logger.Info("Starting virsec using vsp-cli");
            try
            {
                this.Execute("start");
            }
            catch (Exception e)
            {
                this.logger.Error("Failed to start virsec using cli.", e);
            }
        }

        public void Stop()
        {
            this.logger.Info("Stopping virsec using vsp-cli");
            try
            {
                this.Execute("stop");
            }
            catch (Exception e)
            {
                this.logger.Error("Failed to stop virsec using cli.", e);
            }
        }
    }
}
