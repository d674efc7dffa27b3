using System;
using System.IO;
using System.Xml;
using ValteMex.Administration.SystemInfoCollector.Detectors;
using ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector;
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

        [Fact]
        public void ModuleXmlWrittenWithoutWhitespaceKeepsEveryElement()
        {
            var xml = "<Module><DisplayName>Network Performance Monitor</DisplayName><ModuleName>NPM</ModuleName><ModuleVersion>2023.2</ModuleVersion></Module>";

            using (var reader = XmlReader.Create(new StringReader(xml)))
            {
                var module = new ModuleXmlContentParser().Parse(reader);

                Assert.Equal("Network Performance Monitor", module.DisplayName);
                Assert.Equal("NPM", module.ModuleName);
                Assert.Equal(new Version(2023, 2, 0, 0), module.Version);
            }
        }
    }
}
