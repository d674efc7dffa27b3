using System;
using System.IO;
using System.Linq;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.DAL.Topology.Contracts;
using ValteMex.NTM.Data.Models.Topology;
using ValteMex.NTM.Data.Storages;
using Xunit;

namespace NTM.Tests
{
    public class TopologyDataDALTests : IDisposable
    {
        private readonly string _mapFile = Path.Combine(Path.GetTempPath(), "ntm-map-" + Guid.NewGuid().ToString("N") + ".ntm");

        public void Dispose()
        {
            File.Delete(_mapFile);
        }

        [Fact]
        public void RowsOfADataSourceNodeAreReadBack()
        {
            using (var provider = new SQLiteConnectionProvider(_mapFile, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Database", "NTMMap.sql"), () => null))
            {
                provider.CreateTargetDatabase();
                var factory = new DirectDataAccessorsFactory();
                factory.Initialize(new DefaultStorage(provider));
                var accessor = factory.GetDataAccessor<IConnectionsDataAccessor>();

                accessor.Insert(new[]
                {
                    new TopologyDataEntry { SourceNodeID = 1, SourceInterfaceID = 11, MappedNodeID = 2, MappedInterfaceID = 21, DataSourceNodeID = 1, ConnectionType = 1 }
                });

                Assert.Equal(2, accessor.GetAllTopologyDataForDataSourceNode(1).Single().MappedNodeID);
            }
        }
    }
}
