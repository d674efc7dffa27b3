using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using ValteMex.NTM.Common.Enums;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.DAL.Discovery.Contracts;
using ValteMex.NTM.Data.Storages;
using Xunit;

namespace NTM.Tests
{
    public class DiscoveredNodesOriginalDataDALTests : IDisposable
    {
        private readonly string _mapFile = Path.Combine(Path.GetTempPath(), "ntm-map-" + Guid.NewGuid().ToString("N") + ".ntm");

        public void Dispose()
        {
            File.Delete(_mapFile);
        }

        [Fact]
        public void NodeWithAnAddressAndNoRolesIsStoredAndReadBack()
        {
            using (var provider = new SQLiteConnectionProvider(_mapFile, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Database", "NTMMap.sql"), () => null))
            {
                provider.CreateTargetDatabase();
                var factory = new DirectDataAccessorsFactory();
                factory.Initialize(new DefaultStorage(provider));
                var accessor = factory.GetDataAccessor<IDiscoveredNodesOriginalDataAccessor>();

                accessor.StoreNodeData(1, new List<Tuple<string, Type, object>>
                {
                    new Tuple<string, Type, object>("IPAddress", typeof(IPAddress), IPAddress.Parse("10.0.0.1")),
                    new Tuple<string, Type, object>("Roles", typeof(List<NodeRole>), new NodeRole[0])
                });

                Assert.Equal(IPAddress.Parse("10.0.0.1"), accessor.GetNodeDataById(1).IPAddress);
            }
        }
    }
}
