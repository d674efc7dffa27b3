using System;
using ValteMex.Administration.SystemInfoCollector.Detectors;
using ValteMex.ReleaseManagement.Model;
using SystemWrapper;
using Xunit;

namespace Administration.Tests
{
    public class SystemInfoTests
    {
        [Fact]
        public void CpuOfThisMachineIsReportedByOsBitness()
        {
            var detector = new CpuDetector(new EnvironmentWrap());

            Assert.Equal(Environment.Is64BitOperatingSystem ? Platform.x64 : Platform.x86, detector.DetectCpuModel());
            Assert.Equal(Environment.ProcessorCount, detector.DetectCpuCount());
        }
    }
}
