using System;
using System.IO;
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
    }
}
