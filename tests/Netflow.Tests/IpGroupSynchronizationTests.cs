using System;
using System.Collections.Generic;
using System.Data;
using System.Xml.Linq;
using Castle.MicroKernel.Registration;
using Castle.Windsor;
using ValteMex.Netflow.Common;
using ValteMex.Netflow.Common.Installers;
using ValteMex.Netflow.Common.IPGroupSynchronization;
using ValteMex.Netflow.Common.IPGroupSynchronization.NetFlowIPGroupManagers;
using ValteMex.InformationService.Linq;
using ValteMex.Orion.Core.Common.Swis;
using Xunit;

namespace Netflow.Tests
{
    public class IpGroupSynchronizationTests
    {
        [Fact]
        public void Runner_FromTheInstaller_GathersRequestsAndPostponesTheSynchronization()
        {
            using (var container = new WindsorContainer())
            {
                container.Install(new CommonInstaller());
                // The NetFlow host registers its SWIS proxy provider; this test does that part.
                container.Register(Component.For<ISWISProxyProvider>().ImplementedBy<SwisProxyProviderService>());

                var runner = container.Resolve<IIpGroupSynchronizationRunner>();
                var requests = (SynchronizationRequestsStore)container.Resolve<ISynchronizationRequestsStore>();
                var timer = container.Resolve<IDelayedIpGroupSynchronizationTimer>();

                runner.RunDelayedSynchronization();
                runner.RunDelayedSynchronization();

                // Both indications wait in one batch for the timer's delay (the setting's default
                // minute), so no synchronization has started yet.
                Assert.Equal(2, requests.NumberOfRequestsInBatch);
                Assert.Equal(System.TimeSpan.FromMinutes(1), timer.Interval);
            }
        }

        [Fact]
        public void UpdateRelation_WithNoNetFlowGroup_ClearsTheRelationsGroup()
        {
            var swis = new RecordingSwis();
            new IPGroupRelationsDal(swis).UpdateRelation(7, null);

            Assert.Equal("swis://host/Orion/Orion.Netflow.IPGroupExternalRelation/RelationID=7", swis.UpdatedUri);
            Assert.True(swis.Updated.ContainsKey("IPGroupID"));
            Assert.Null(swis.Updated["IPGroupID"]);
        }

        /// <summary>The information service for the relations DAL: answers the URI lookup and notes the update.</summary>
        private class RecordingSwis : SwisConnectionProxy, ISWISProxyProvider
        {
            public string UpdatedUri;
            public IDictionary<string, object> Updated;

            public SwisConnectionProxy GetProxy() => this;
            public SwisConnectionProxy GetProxyNoLimitations() => this;
            public T GetContext<T>() where T : SwisContext => throw new NotSupportedException();

            public override DataTable Query(string query, IDictionary<string, object> parameters)
            {
                var table = new DataTable();
                table.Columns.Add("Uri");
                table.Rows.Add("swis://host/Orion/Orion.Netflow.IPGroupExternalRelation/RelationID=" + parameters["relationId"]);
                return table;
            }

            public override void Update(string uri, IDictionary<string, object> propertiesToUpdate)
            {
                UpdatedUri = uri;
                Updated = propertiesToUpdate;
            }

            public override void Dispose() { }
            public override DataTable Query(string query) => throw new NotSupportedException();
            public override DataTable Query(string query, bool useSeparateExecutionContext) => throw new NotSupportedException();
            public override DataTable Query(string query, IDictionary<string, object> parameters, bool useSeparateExecutionContext) => throw new NotSupportedException();
            public override XElement QueryXml(string query, IDictionary<string, object> parameters, bool hierarchical = true) => throw new NotSupportedException();
            public override T Invoke<T>(string entityName, string verbName, params object[] paramaters) => throw new NotSupportedException();
            public override string Create(string entityType, IDictionary<string, object> properties) => throw new NotSupportedException();
            public override IDictionary<string, object> Read(string uri) => throw new NotSupportedException();
            public override void BulkUpdate(string[] uris, IDictionary<string, object> propertiesToUpdate) => throw new NotSupportedException();
            public override void Delete(string uri) => throw new NotSupportedException();
            public override void BulkDelete(string[] uris) => throw new NotSupportedException();
        }
    }
}
