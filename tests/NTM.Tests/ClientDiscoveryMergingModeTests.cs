using System;
using System.IO;
using System.Reflection;
using System.Text;
using ValteMex.NTM.Client.Helpers;
using ValteMex.NTM.Client.NetworkScan;
using ValteMex.NTM.Common.Enums.Merging;
using Xunit;

namespace NTM.Tests
{
    /// <summary>
    /// The discovery wizard's save of an edited profile (SaveUpdateProfile, the step Save takes for
    /// an existing profile): it tells Save whether the merging mode switched to automatic merging,
    /// so the map's nodes are handed to the service as the last history record, or away from it,
    /// so the service's stored results are cleaned.
    /// </summary>
    [Collection(ClientOpenMapTests.Collection)]
    public class ClientDiscoveryMergingModeTests
    {
        [Theory]
        [InlineData(DiscoverySavingMode.Automatically, DiscoverySavingMode.Automatically, false, false)]
        [InlineData(DiscoverySavingMode.Manually, DiscoverySavingMode.Automatically, true, false)]
        [InlineData(DiscoverySavingMode.Automatically, DiscoverySavingMode.Manually, false, true)]
        public void SavingAnEditedProfileTellsWhetherMergingSwitchedToOrFromAutomatic(DiscoverySavingMode stored, DiscoverySavingMode saved, bool toAutomatic, bool fromAutomatic)
        {
            var mapPath = Path.Combine(Path.GetTempPath(), "ntm-merging-" + Guid.NewGuid().ToString("N") + ".ntm");
            try
            {
                ClientReportsExportTests.OnOwnThread(() =>
                {
                    using (var form = new NetworkDiscoveryScanForm())
                    {
                        // The profile as the wizard first saved it, then edited to the new mode.
                        form.DiscoveredSettings.JobConfiguration.Name = "Office";
                        form.DiscoveredSettings.CronExpression = string.Empty;
                        form.DiscoveredSettings.JobConfiguration.DiscoverySavingMode = (int)stored;
                        var profileId = Guid.NewGuid();
                        DiscoveryProfileHelper.SaveDiscoveryProfile(profileId, form.DiscoveredSettings, string.Empty, ref mapPath);
                        // As Save sets them for an existing profile.
                        form.ClientMapPath = mapPath;
                        typeof(NetworkDiscoveryScanForm).GetProperty("JobGuid", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(form, profileId);
                        form.DiscoveredSettings.JobConfiguration.DiscoverySavingMode = (int)saved;

                        typeof(NetworkDiscoveryScanForm).GetMethod("SaveUpdateProfile", BindingFlags.Instance | BindingFlags.NonPublic)
                            .Invoke(form, new object[] { false, new StringBuilder() });

                        Assert.Equal(toAutomatic, Flag(form, "isChangedToAutoMerge"));
                        Assert.Equal(fromAutomatic, Flag(form, "isChangedFromAutoMerge"));
                        Assert.Equal(saved, DiscoveryProfileHelper.GetProfile(mapPath).DiscoverySavingMode);
                    }
                });
            }
            finally
            {
                File.Delete(mapPath);
            }
        }

        private static bool Flag(NetworkDiscoveryScanForm form, string name)
        {
            return (bool)typeof(NetworkDiscoveryScanForm).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
        }
    }
}
