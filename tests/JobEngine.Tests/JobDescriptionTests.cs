using System;
using System.Collections.Generic;
using ValteMex.JobEngine;
using Xunit;

namespace JobEngine.Tests
{
    public class JobDescriptionTests
    {
        [Fact]
        public void CompressedDescriptionTravelsAsXmlAndDecompressesToItsConfiguration()
        {
            const string configuration = "<poll node=\"5\" />";
            var description = new JobDescription
            {
                TypeName = "Pollers.Job, Pollers",
                JobDetailConfiguration = configuration,
                Timeout = TimeSpan.FromMinutes(2),
                TargetNode = new HostAddress("localhost", AddressType.DnsHostName),
            };
            description.Compress();

            var received = JobDescription.FromXml(JobDescription.ToXml(description));

            Assert.Equal(description, received);
            Assert.Equal("localhost", received.TargetNode.Address);
            received.Decompress();
            Assert.Equal(configuration, received.JobDetailConfiguration);
        }

        [Fact]
        public void ReceivedCopyOfACompressedDescriptionIsFoundInASet()
        {
            var description = new JobDescription
            {
                TypeName = "Pollers.Job, Pollers",
                JobDetailConfiguration = "<poll node=\"5\" />",
                Timeout = TimeSpan.FromMinutes(2),
            };
            description.Compress();
            var sent = new HashSet<JobDescription> { description };

            var received = JobDescription.FromXml(JobDescription.ToXml(description));

            Assert.Equal(description, received);
            Assert.True(sent.Contains(received));
        }
    }
}
