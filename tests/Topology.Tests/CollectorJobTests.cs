using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Security;
using System.Xml;
using Snmp.Tests;
using ValteMex.Collector.Contract;
using ValteMex.JobEngine;
using ValteMex.JobEngine.Security;
using ValteMex.JobEngine.Streaming;
using ValteMex.Orion.Collector.Plugins;
using ValteMex.Orion.Collector.Plugins.BL;
using ValteMex.Orion.Collector.Plugins.Pollers;
using ValteMex.Orion.Collector.Plugins.SNMP;
using PollerAssignment = ValteMex.Orion.Core.Common.Models.PollerAssignment;
using ValteMex.Orion.Core.Models.Credentials;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Orion.Pollers.Framework.SNMP;
using ValteMex.Topology.Pollers.Results;
using ValteMex.Topology.Pollers.SNMP;
using ValteMex.Topology.Pollers.Settings;
using Xunit;
using JobEngineDescription = ValteMex.JobEngine.JobDescription;
using JobEngineCredential = ValteMex.JobEngine.Credential;

namespace Topology.Tests
{
    /// <summary>
    /// The collector's side of a topology poll: the plug-ins' SNMP polling plan (050) schedules a
    /// pollers job for a node, and the job runs the layer-3 poller (081) against snmpd.
    /// </summary>
    public class CollectorJobTests : IClassFixture<SnmpdFixture>
    {
        private readonly SnmpdFixture snmpd;

        public CollectorJobTests(SnmpdFixture snmpd)
        {
            this.snmpd = snmpd;
        }

        [Fact]
        public void PlanSchedulesAJobWhoseLayer3PollerReturnsTheNodesSubnets()
        {
            var node = new Node { ID = 1, IPAddress = "127.0.0.1", AgentPort = snmpd.Port, SNMPVersion = SNMPVersion.SNMP2c, Community = "public" };
            var host = new CollectorHost
            {
                Description = PollersPollingPlanHelper.CreateNodePollersDescription("Topology:N:1", node.ID, new[] { Layer3Topology.PollerType }),
                Entities = new[] { node.ToEntity() },
                Context = new DataContext { Data = new SnmpPollingDataContext { SnmpSettings = new SnmpGlobalSettings() }.ToXmlString() },
            };

            new Layer3PollingPlan().UpdatePolling(host);

            var scheduled = Assert.Single(host.Jobs);
            Assert.Equal("Topology:N:1", scheduled.Key);
            var results = RunJob(scheduled.Value).Results;

            var wrapper = Assert.Single(results);
            Assert.Equal(ResultState.Ok, wrapper.Outcome);
            Assert.Equal(Layer3Topology.PollerType, wrapper.PollerAssignment.PollerType);
            Assert.Equal("N:1", wrapper.PollerAssignment.ComposeNetObjectIdentifier());
            Assert.Equal(nameof(Layer3TopologyResults), wrapper.ResultType);
            var layer3 = Assert.IsType<Layer3TopologyResults>(wrapper.PollerResult);
            Assert.Equal(ResultState.Success, layer3.Outcome);
            Assert.Equal(TopologyPollingTests.KernelSubnets(), layer3.Layer3RouteResult.Subnets.Select(s => s.SubnetIP + "/" + s.SubnetMask).OrderBy(s => s));
        }

        [Fact]
        public void PlanWithoutAPollerOfItsEntitiesRemovesTheNodesJob()
        {
            var node = new Node { ID = 1, IPAddress = "127.0.0.1", AgentPort = snmpd.Port, SNMPVersion = SNMPVersion.SNMP2c, Community = "public" };
            var host = new CollectorHost
            {
                Description = PollersPollingPlanHelper.CreateNodePollersDescription("Topology:N:1", 2, new[] { Layer3Topology.PollerType }),
                Entities = new[] { node.ToEntity() },
                Context = new DataContext { Data = new SnmpPollingDataContext().ToXmlString() },
            };
            host.Jobs["Topology:N:1"] = new PollerJob();

            new Layer3PollingPlan().UpdatePolling(host);

            Assert.Empty(host.Jobs);
        }

        /// <summary>
        /// The job engine's part: the job of the description's type, its credential opened as the
        /// worker hands it on, its result read back from the default result stream.
        /// </summary>
        private static PollersJobResult RunJob(PollerJob scheduled)
        {
            var credential = scheduled.JobDescription.Credential;
            string xml = "<Credential xmlns=\"http://schemas.valtemex.com/2008/03/jobengine\"><CredentialType>" +
                SecurityElement.Escape(credential.CredentialType) + "</CredentialType><Data>" + credential.ToXmlString() + "</Data></Credential>";
            var jobHost = new JobHost
            {
                JobDescription = new JobEngineDescription
                {
                    TypeName = scheduled.JobDescription.TypeName,
                    JobDetailConfiguration = scheduled.JobDescription.JobDetailConfiguration,
                    Credential = (JobEngineCredential)new DataContractSerializer(typeof(JobEngineCredential)).ReadObject(XmlReader.Create(new StringReader(xml))),
                },
            };

            var job = (PollersJob)Activator.CreateInstance(Type.GetType(jobHost.JobDescription.TypeName, true));
            job.Execute((IJobExecutionHost)jobHost);

            return PollersJobResult.FromXmlString(new MemoryStream(jobHost.Streams["Collector.Job.Stream.Default"].ToArray()));
        }

        /// <summary>
        /// A topology plug-in's plan: the layer-3 poller of a node over SNMP, polled by TopologyPollersJob.
        /// </summary>
        private sealed class Layer3PollingPlan : PollersPollingPlanBase
        {
            protected override JobInfo GetJobInfo(IUpdatePollingContext context)
            {
                return new JobInfo { JobKey = context.Description.DescriptionID, JobTypeName = typeof(TopologyPollersJob).AssemblyQualifiedName };
            }

            protected override int GetParentNodeID(IUpdatePollingContext context, Entity entity)
            {
                return entity.Id;
            }

            protected override IPollersJobSettingsProvider GetJobSettingsProvider()
            {
                return new SnmpPollersJobSettingsProvider();
            }

            protected override PollerSettingsBase GetPollerSettings(IUpdatePollingContext context, PollerAssignment poller, Entity entity)
            {
                return new Layer3TopologyPollerSettings { Layer3IpRoutePollerType = Layer3IpRouteTable.PollerType };
            }
        }

        public sealed class TopologyPollersJob : PollersJob
        {
            protected override void LoadRequiredAssemblies()
            {
                GC.KeepAlive(typeof(Layer3Topology));
            }
        }

        /// <summary>
        /// The collector host: the polling context of one description, its job scheduler and inventory.
        /// </summary>
        private sealed class CollectorHost : IUpdatePollingContext, ICollectorHost, ICollectorJobScheduler, IEntityManager
        {
            public readonly Dictionary<string, PollerJob> Jobs = new Dictionary<string, PollerJob>();

            public PollingDescription Description { get; set; }

            public IEnumerable<Entity> Entities { get; set; }

            public DataContext Context { get; set; }

            public ICollectorHost Host => this;

            public T GetHostService<T>() => (T)(object)this;

            public void CreateJob(string jobKey, PollerJob job) => Jobs[jobKey] = job;

            public void RemoveJob(string jobKey) => Jobs.Remove(jobKey);

            public Entity GetEntity(string entityIdentifier) => Entities.Single(e => e.NetObjectType + ":" + e.Id == entityIdentifier);

            public Entity TryGetEntity(string entityIdentifier) => Entities.SingleOrDefault(e => e.NetObjectType + ":" + e.Id == entityIdentifier);
        }

        private sealed class JobHost : IJobExecutionHost, IJobDescriptionService, IJobResultStorage
        {
            public readonly Dictionary<string, MemoryStream> Streams = new Dictionary<string, MemoryStream>();

            public JobEngineDescription JobDescription { get; set; }

            public T GetHostService<T>() => this is T ? (T)(object)this : default(T);

            public void RequestTermination()
            {
            }

            public Stream CreateStream(string streamName) => Streams[streamName] = new MemoryStream();
        }
    }

    public class PollingPlanGroupingTests
    {
        [Fact]
        public void EachGroupOfTheSameKeyKeepsItsOwnEntities()
        {
            var key = new object[] { "model-a" };
            var assignments = new[] { 1, 2, 3 }.Select(id => new ValteMex.Orion.Core.Common.Models.GroupPollerAssignment { NetObjectID = id, NetObjectType = "N", PollerType = "P", GroupKeyValues = key });

            var groups = PollersPollingPlanHelper.GroupPollersByNetObjectGroups(assignments, 2).ToList();

            Assert.Equal(2, groups.Count);
            Assert.Equal(new[] { 1, 2 }, groups[0].NetObjectIDs);
            Assert.Equal(new[] { 1, 2 }, groups[0].Pollers.Select(p => p.NetObjectID));
            Assert.Equal(new[] { 3 }, groups[1].NetObjectIDs);
        }
    }
}
