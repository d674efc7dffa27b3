using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.Serialization;
using ValteMex.JobEngine;
using ValteMex.JobEngine.Streaming;
using ValteMex.NTM.BusinessLayer.Jobs;
using ValteMex.NTM.BusinessLayer.Jobs.MergingJobResults;
using ValteMex.NTM.Common.Enums.Merging;
using ValteMex.NTM.BusinessLayer.Models;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.DAL.Discovery.Contracts;
using ValteMex.NTM.Data.DAL.Topology.Contracts;
using ValteMex.NTM.Data.Models;
using ValteMex.NTM.Data.Storages;
using ValteMex.NTM.Discovery.Models;
using ValteMex.NTM.Topology.Calculation;
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.Models.Credentials;
using Xunit;

namespace NTM.Tests
{
    [Collection(SnmpdOnAgentPort.Collection)]
    public class FullTopologyJobTests : IClassFixture<SnmpdOnAgentPort>
    {
        /// <summary>
        /// The job engine's part for one job, keeping every result stream in the order the job writes them.
        /// </summary>
        internal sealed class RecordingJobHost : IJobExecutionHost, IJobDescriptionService, IJobProgressService, IJobResultStorage
        {
            public RecordingJobHost(JobDescription description)
            {
                JobDescription = description;
            }

            public JobDescription JobDescription { get; }
            public List<string> Progress { get; } = new List<string>();
            public List<Tuple<string, MemoryStream>> Streams { get; } = new List<Tuple<string, MemoryStream>>();

            public T GetHostService<T>() => (T)(object)this;
            public void RequestTermination() { }
            public void UpdateProgress(string progress) => Progress.Add(progress);

            public Stream CreateStream(string streamName)
            {
                var stream = new MemoryStream();
                Streams.Add(Tuple.Create(streamName, stream));
                return stream;
            }
        }

        private static T Read<T>(MemoryStream stream)
        {
            return (T)new DataContractSerializer(typeof(T)).ReadObject(new MemoryStream(stream.ToArray()));
        }

        [Fact]
        public void JobStoresTheAgentInItsMapFileThatMergesIntoTheUsersMapAndReportsMonosFileAclLimit()
        {
            // The job engine runs a job on a thread of its own: the test thread may still carry an ambient
            // transaction from an earlier test's WCF calls under Mono, which SQLite would enlist in.
            Exception failure = null;
            var thread = new System.Threading.Thread(() =>
            {
                try { RunJobAndReadItsMap(); }
                catch (Exception ex) { failure = ex; }
            });
            thread.Start();
            thread.Join();
            if (failure != null)
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(failure).Throw();
        }

        private static void RunJobAndReadItsMap()
        {
            var configuration = new FullTopologyJobConfiguration();
            configuration.DiscoveryPhaseConfiguration.IPRanges.Add(new IpAddressRange("127.0.0.1", "127.0.0.1"));
            configuration.DiscoveryPhaseConfiguration.ValidCredentials.Add(new SnmpCredentialsV2 { Name = "lab", Community = "public" });
            // Named processors: the default list's VM and segment link processors need a connection builder, which this configuration names none of.
            configuration.TopologyCalculationSettings.ResultProcessors.Add(KnownCalculationResultProcessors.CalculationNodesProcessor);
            configuration.TopologyCalculationSettings.ResultProcessors.Add(KnownCalculationResultProcessors.L2LinksProcessor);
            var host = new RecordingJobHost(new JobDescription
            {
                TypeName = typeof(FullTopologyJob).AssemblyQualifiedName,
                JobDetailConfiguration = configuration.ToXmlString()
            });
            // The job engine's map folder, where the job's MapfilesStorage setting points.
            Directory.CreateDirectory("Maps");

            new FullTopologyJob().Execute((IJobExecutionHost)host);

            // The result names the map file; the file-permission grant after it throws under Mono (file ACLs are
            // Windows-only there), and the job's own error path writes its failure to the same stream.
            Assert.Equal(new[] { "DiscoveryJobOutStream", "DiscoveryJobOutStream" }, host.Streams.Select(s => s.Item1));
            Assert.Equal(new PlatformNotSupportedException().Message, Read<JobFailedResult>(host.Streams[1].Item2).ErrorMessage);
            var result = Read<FullTopologyJobResult>(host.Streams[0].Item2);
            var userMap = Path.Combine(Path.GetTempPath(), "ntm-full-" + Guid.NewGuid().ToString("N") + ".ntm");
            try
            {
                using (var jobMap = new SQLiteConnectionProvider(result.FullPath, () => null))
                using (var user = new SQLiteConnectionProvider(userMap, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Database", "NTMMap.sql"), () => null))
                {
                    var factory = new DirectDataAccessorsFactory();
                    factory.Initialize(new DefaultStorage(jobMap));
                    var node = Assert.Single(factory.GetDataAccessor<IDiscoveredNodesDataAccessor>().GetAllNodes());
                    Assert.Equal("127.0.0.1", node.IPAddress.ToString());
                    Assert.Equal(Directory.GetFileSystemEntries("/sys/class/net").Length,
                        factory.GetDataAccessor<IDiscoveredInterfacesDataAccessor>().GetAllInterfaces().Count(i => i.DiscoveredNodeId == node.NodeID));
                    // Polled: the agent's IPv4 addresses, as the machine has them.
                    var addresses = NetworkInterface.GetAllNetworkInterfaces().SelectMany(i => i.GetIPProperties().UnicastAddresses)
                        .Where(a => a.Address.AddressFamily == AddressFamily.InterNetwork).Select(a => a.Address.ToString()).OrderBy(a => a);
                    Assert.Equal(addresses, factory.GetDataAccessor<IIpAddressesDataAccessor>().FetchAll().Select(a => a.IPAddress).OrderBy(a => a));
                    // Calculated: one node gives no connection.
                    Assert.Empty(factory.GetDataAccessor<IConnectionsDataAccessor>().GetAllTopologyData());

                    // The client merges the job's map into the user's map, with a history record of the node's first role.
                    user.CreateTargetDatabase();
                    var merging = new MergingDiscoveryResults(jobMap, user);
                    merging.MergeMapFiles();
                    merging.SaveResults(true, true, false);
                    var userFactory = new DirectDataAccessorsFactory();
                    userFactory.Initialize(new DefaultStorage(user));
                    Assert.Equal(MergedStatus.New, Assert.Single(userFactory.GetDataAccessor<IDiscoveredNodesDataAccessor>().GetAllNodes()).MergedStatus);
                    var history = Assert.Single(userFactory.GetDataAccessor<IDiscoveryHistoryDataAccessor>().GetAllDiscoveryHistory());
                    history.DeSerializeDescription();
                    Assert.Equal(node.Roles.Min(), Assert.Single(history.NodeResults).PrimaryRole);
                }
            }
            finally
            {
                File.Delete(result.FullPath);
                File.Delete(userMap);
            }
        }
    }
}
