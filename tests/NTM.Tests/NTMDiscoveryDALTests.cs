using ValteMex.NTM.Discovery.PluginAdapters;
using ValteMex.Orion.Core.Common.DALs;
using Xunit;

namespace NTM.Tests
{
    public class NTMDiscoveryDALTests
    {
        [Fact]
        public void EnterpriseIdOfAVendorWithNoRowIsZeroAsInTheOtherDiscoveryDatabase()
        {
            IDiscoveryDatabaseDAL dal = new NTMDiscoveryDAL();

            Assert.Equal(0, dal.GetEnterpriseID("No such vendor"));
        }
    }
}
