using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;
using ValteMex.JobEngine;
using ValteMex.JobEngine.Streaming;
using ValteMex.NTM.BusinessLayer.Jobs;
using ValteMex.NTM.BusinessLayer.Models;
using ValteMex.NTM.BusinessLayer.Reports;
using ValteMex.NTM.Common.Enums;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.DAL.Discovery.Contracts;
using ValteMex.NTM.Data.DAL.Topology.Contracts;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.Data.Models.Topology;
using ValteMex.NTM.Data.Storages;
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.Models.Credentials;
using Xunit;

namespace NTM.Tests
{
    /// <summary>
    /// The job engine's part for one job (it is not in the tree): the job's description, its progress
    /// records and the result streams it writes.
    /// </summary>
    internal sealed class JobHost : IJobExecutionHost, IJobDescriptionService, IJobProgressService, IJobResultStorage
    {
        public JobHost(JobDescription description)
        {
            JobDescription = description;
        }

        public JobDescription JobDescription { get; }
        public List<string> Progress { get; } = new List<string>();
        public Dictionary<string, MemoryStream> Streams { get; } = new Dictionary<string, MemoryStream>();

        public T GetHostService<T>() => (T)(object)this;
        public void RequestTermination() { }
        public void UpdateProgress(string progress) => Progress.Add(progress);

        public Stream CreateStream(string streamName)
        {
            var stream = new MemoryStream();
            Streams[streamName] = stream;
            return stream;
        }
    }

    [Collection(SnmpdOnAgentPort.Collection)]
    public class CredentialsTestJobTests : IClassFixture<SnmpdOnAgentPort>
    {
        private static JobHost RunCredentialsTest(string community)
        {
            var configuration = new CredentialsJobConfiguration
            {
                TargetDevice = "127.0.0.1",
                Credential = new SnmpCredentialsV2 { Name = "lab", Community = community }
            };
            var host = new JobHost(new JobDescription
            {
                TypeName = typeof(CredentialsTestJob).AssemblyQualifiedName,
                JobDetailConfiguration = SerializationHelper.ToXmlString(configuration)
            });
            new CredentialsTestJob().Execute((IJobExecutionHost)host);
            return host;
        }

        [Fact]
        public void RightCommunityPassesWithoutAFailureResult()
        {
            Assert.Empty(RunCredentialsTest("public").Streams);
        }

        [Fact]
        public void WrongCommunityIsReportedAsAFailedCredential()
        {
            var stream = RunCredentialsTest("wrong").Streams["CredentialsTestJob"];

            var failed = (JobFailedResult)new DataContractSerializer(typeof(JobFailedResult)).ReadObject(new MemoryStream(stream.ToArray()));
            Assert.Equal("credentials", failed.ErrorMessage);
        }
    }

    [Collection(SnmpdOnAgentPort.Collection)]
    public class SeedRouterJobTests : IClassFixture<SnmpdOnAgentPort>
    {
        private static JobHost RunSeedRouter(string community)
        {
            var configuration = new SeedRouterJobConfiguration { Router = "127.0.0.1" };
            configuration.Credentials.Add(new SnmpCredentialsV2 { Name = "lab", Community = community });
            var host = new JobHost(new JobDescription
            {
                TypeName = typeof(SeedRouterJob).AssemblyQualifiedName,
                JobDetailConfiguration = configuration.ToXmlString()
            });
            new SeedRouterJob().Execute((IJobExecutionHost)host);
            return host;
        }

        [Fact]
        public void SeedRouterGivesTheSubnetsOfTheRoutersRouteTable()
        {
            // The kernel's routes, as snmpd reads them, without host, default and loopback routes.
            var expected = File.ReadAllLines("/proc/net/route").Skip(1)
                .Select(line => line.Split('\t'))
                .Select(f => new { Dest = new IPAddress(uint.Parse(f[1], NumberStyles.HexNumber)).ToString(), Mask = new IPAddress(uint.Parse(f[7], NumberStyles.HexNumber)).ToString() })
                .Where(r => r.Mask != "0.0.0.0" && r.Mask != "255.255.255.255" && !r.Dest.StartsWith("127.", StringComparison.Ordinal))
                .Select(r => r.Dest + "/" + r.Mask).Distinct().OrderBy(r => r);

            var stream = RunSeedRouter("public").Streams["SeedRouterJob"];

            var result = (SeedRouterJobResult)new DataContractSerializer(typeof(SeedRouterJobResult)).ReadObject(new MemoryStream(stream.ToArray()));
            Assert.Equal(expected, result.Subnets.Select(s => s.SubnetIP + "/" + s.SubnetMask).Distinct().OrderBy(r => r));
        }

        [Fact]
        public void SeedRouterThatAnswersNoCredentialIsReportedAsFailed()
        {
            var stream = RunSeedRouter("wrong").Streams["SeedRouterJob"];

            var failed = (JobFailedResult)new DataContractSerializer(typeof(JobFailedResult)).ReadObject(new MemoryStream(stream.ToArray()));
            Assert.StartsWith("Unable to read the route table of 127.0.0.1 with credential lab", failed.ErrorMessage);
        }
    }

    public class ReportTests : IDisposable
    {
        private readonly string _mapFile = Path.Combine(Path.GetTempPath(), "ntm-report-" + Guid.NewGuid().ToString("N") + ".ntm");

        public void Dispose()
        {
            File.Delete(_mapFile);
        }

        [Fact]
        public void SubnetsReportGivesARowPerStoredAddressAndTheNodeAddressWhereNoneIsStored()
        {
            var schema = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Database", "NTMMap.sql");
            using (var provider = new SQLiteConnectionProvider(_mapFile, schema, () => null))
            {
                provider.CreateTargetDatabase();
                var factory = new DirectDataAccessorsFactory();
                factory.Initialize(new DefaultStorage(provider));
                factory.GetDataAccessor<IDiscoveredNodesDataAccessor>().StoreDiscoveredNodes(new List<DiscoveredNodeEntry>
                {
                    new DiscoveredNodeEntry { NodeID = 1, IPAddress = IPAddress.Parse("10.0.0.1"), HostName = "core-sw", Roles = { NodeRole.Switch }, LastUpdateUtc = DateTime.UtcNow },
                    new DiscoveredNodeEntry { NodeID = 2, IPAddress = IPAddress.Parse("10.0.0.2"), HostName = "edge-rt", Roles = { NodeRole.Router }, LastUpdateUtc = DateTime.UtcNow }
                });
                factory.GetDataAccessor<IIpAddressesDataAccessor>().StoreIPAddresses(new List<NodeIPAddress>
                {
                    new NodeIPAddress(1, "10.0.0.1", "255.255.255.0", 2, Guid.NewGuid()),
                    new NodeIPAddress(1, "192.168.1.1", "255.255.0.0", 3, Guid.NewGuid())
                });

                var report = new ReportBase(new DefaultReportDataProviderFactory().GetReport(KnownReportTypes.SubnetsReport, factory));
                report.GetReportData();

                var rows = report.DataContainer.Rows.Cast<DataRow>()
                    .Select(r => $"{r["Node Id"]} {r["Hostname"]} {r["IP Address"]} {r["Interface Index"]} {r["Subnet CIDR"]}")
                    .OrderBy(r => r);
                Assert.Equal(new[] { "1 core-sw 10.0.0.1 2 10.0.0.1/24", "1 core-sw 192.168.1.1 3 192.168.1.1/16", "2 edge-rt 10.0.0.2  " }, rows);
                Assert.Equal("Subnet CIDR", report.ReportProperties["Subnet CIDR"].Item1);
            }
        }
    }
}
