using System.Linq;
using System.Windows.Forms;
using ValteMex.NTM.Client.NetworkScan;
using ValteMex.NTM.MapModel.DiscoveryNetwork;
using Xunit;

namespace NTM.Tests
{
    public class DiscoverySettingsSceneTests
    {
        /// <summary>
        /// A hop count pasted past the key filter, too long for a number, is capped at 10 like a
        /// typed one, and the scene's data takes it.
        /// </summary>
        [Fact]
        public void PastedLongHopCountIsCappedAtTen()
        {
            var scene = new DiscoverySettingsScene();
            scene.InitScene(new DiscoverySettingsWizardAdapter());
            var hops = (TextBox)scene.Controls.Find("numberHopsTb", true).Single();

            hops.Text = "99999999999";

            var adapter = (DiscoverySettingsWizardAdapter)scene.FillData(new DiscoverySettingsWizardAdapter());
            Assert.Equal("10", hops.Text);
            Assert.Equal(10, adapter.JobConfiguration.HopCount);
        }
    }
}
