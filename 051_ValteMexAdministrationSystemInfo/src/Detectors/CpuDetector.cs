/*
 * Reports CPU facts for system checks: architecture and core count come from the injected
 * environment abstraction, while clock speed is read through a WMI query.
 */
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Contract.Utils;
using ValteMex.ReleaseManagement.Model;
using SystemInterface;
using System.Linq;

namespace ValteMex.Administration.SystemInfoCollector.Detectors
{
    public class CpuDetector : ICpuDetector
    {
        private readonly IEnvironment environment;

        public CpuDetector(IEnvironment environment)
        {
            Require.NotNull(environment);

            this.environment = environment;
        }

        public Platform DetectCpuModel()
        {
            // The result follows the operating system's bitness, not the processor's, so a 64-bit
            // CPU running a 32-bit OS is reported as x86.
            if (!environment.Is64BitOperatingSystem)
            {
                return Platform.x86;
            }

            return Platform.x64;
        }

        public int DetectCpuCount()
        {
            return environment.ProcessorCount;
        }

        public uint DetectCpuFrequency()
        {
            // Reads MaxClockSpeed (MHz in the WMI class) of the first Win32_Processor instance
            // only; with no instances, FirstOrDefault yields 0.
            var searcher = new System.Management.ManagementObjectSearcher("select MaxClockSpeed from Win32_Processor");
            return searcher.Get()
               .Cast<System.Management.ManagementBaseObject>()
               .Select(item => (uint)item["MaxClockSpeed"])
               .FirstOrDefault();
        }
    }
}
