using System;
using System.IO;
using Registry = Microsoft.Win32.Registry;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Utils.Logger;
using ValteMex.Administration.Utils.Registry;
using SystemWrapper.Microsoft.Win32;
using Xunit;

namespace AdministrationService.Tests
{
    /// <summary>
    /// The tests that build the service's process-wide container (ServiceContainer) run one at a time.
    /// </summary>
    [CollectionDefinition(nameof(ServiceOptions))]
    public class ServiceOptions
    {
        public static readonly string RegistryPath;

        static ServiceOptions()
        {
            // A registry store of this test run's own, set before this process first opens HKLM, with
            // what a fresh 64-bit Windows machine holds: the 32-bit software key.
            RegistryPath = Path.Combine(Path.GetTempPath(), "administrationservice-registry-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", RegistryPath);
            Registry.LocalMachine.CreateSubKey(@"Software\Wow6432Node").Dispose();
        }

        /// <summary>
        /// The options as Program.Main builds them from the command line.
        /// </summary>
        public static Options FromCommandLine(params string[] args)
        {
            var options = new Options();
            options.AddOptionsOverride(new AppConfigOptions());
            options.AddOptionsOverride(new CentralizedOptions());
            options.AddOptionsOverride(new CommandLineOptions(args));
            options.AddOptionsOverride(new RegistryOptions(new RegistryProvider(new RegistryWrap(), type => new ValteMexLogAdapter(type))));
            options.AddOptionsOverride(new CalculatedOptions(options));
            return options;
        }
    }
}
