using ValteMex.InformationService.Contract2;
using ValteMex.Orion.Core.Common.Indications;
using ValteMex.Orion.Core.Common.Notification;
using Xunit;

namespace OrionCore.Tests
{
    public class NodeNotificationTests
    {
        [Fact]
        public void ChangedCommunityStringIsNotPublished()
        {
            var previous = new PropertyBag { { "NodeId", "5" }, { "IP_Address", "10.0.0.5" }, { "Caption", "core-sw" }, { "Status", "1" }, { "Community", "public" } };
            var current = new PropertyBag { { "NodeId", "5" }, { "IP_Address", "10.0.0.5" }, { "Caption", "core-sw2" }, { "Status", "1" }, { "Community", "private" } };

            var properties = new NodeNotification(IndicationHelper.GetIndicationType(IndicationType.System_InstanceModified), current, previous, "admin").SourceInstanceProperties;

            Assert.Equal("core-sw2", properties["Caption"]);
            Assert.False(properties.ContainsKey("Community"));
            var previousProperties = (PropertyBag)properties["PreviousProperties"];
            Assert.Equal("core-sw", previousProperties["Caption"]);
            Assert.False(previousProperties.ContainsKey("Community"));
        }
    }
}
