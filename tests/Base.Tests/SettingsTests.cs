using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Newtonsoft.Json;
using ValteMex.Settings;
using ValteMex.Settings.DAL;
using Xunit;

namespace Base.Tests
{
    public enum PollMode { Fast, Slow }

    [SettingGroup("Poller")]
    public class PollerSettings : SettingsBase
    {
        [Setting(Default = 5)]
        public int Retries;

        [Setting(Default = "00:01:00")]
        public TimeSpan Timeout { get; set; }

        [Setting(Default = PollMode.Fast)]
        public PollMode Mode { get; set; }
    }

    public class SettingsTests
    {
        private static string NewFolder()
        {
            var dir = Path.Combine(Path.GetTempPath(), "valtemex-settings-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        private class TempLocalSettingsDAL : JsonLocalSettingsDAL
        {
            public static string Folder;
            public TempLocalSettingsDAL() : base(Folder, false) { }
        }

        [Fact]
        public void SettingsObjectsFollowTheJsonStore()
        {
            var dir = NewFolder();
            File.WriteAllText(Path.Combine(dir, "settings.json"),
                "{\"Poller.Retries\":\"not a number\",\"Poller.Timeout\":\"00:00:30\",\"Poller.Mode\":\"slow\"}");
            var manager = new SettingsManager(new JsonLocalSettingsDAL(dir, watch: true));
            SettingsManager._instance = new Lazy<SettingsManager>(() => manager);

            var settings = new PollerSettings();
            Assert.Equal(5, settings.Retries);
            Assert.Equal(TimeSpan.FromSeconds(30), settings.Timeout);
            Assert.Equal(PollMode.Slow, settings.Mode);

            var changed = new ManualResetEventSlim();
            ISet<string> names = null;
            settings.SettingsChanged += (s, e) => { names = e.ChangedSettingNames; changed.Set(); };

            var updated = ((ISettingUpdater)manager).Update(new Dictionary<string, string>
            {
                ["Poller.Retries"] = "9", ["Poller.Timeout"] = "00:00:30", ["Poller.Mode"] = "slow"
            });
            Assert.Equal(new[] { "Poller.Retries" }, updated);

            Assert.True(changed.Wait(TimeSpan.FromSeconds(15)), "no change event from the settings file");
            Assert.Equal(9, settings.Retries);
            Assert.Contains("poller.retries", names);
            Assert.DoesNotContain("Poller.Timeout", names);
        }

        [Fact]
        public void UnknownEnumNameInTheStoreFallsBackToTheDefault()
        {
            var dir = NewFolder();
            File.WriteAllText(Path.Combine(dir, "settings.json"), "{\"Poller.Retries\":\"7\",\"Poller.Mode\":\"Medium\"}");
            var manager = new SettingsManager(new JsonLocalSettingsDAL(dir, watch: false));
            SettingsManager._instance = new Lazy<SettingsManager>(() => manager);

            var settings = new PollerSettings();
            Assert.Equal(PollMode.Fast, settings.Mode);
            Assert.Equal(7, settings.Retries);
        }

        [Fact]
        public void UpdatingOneSettingKeepsTheOtherStoredSettings()
        {
            var dir = NewFolder();
            File.WriteAllText(Path.Combine(dir, "settings.json"), "{\"Poller.Retries\":\"7\",\"Poller.Mode\":\"Slow\"}");
            var manager = new SettingsManager(new JsonLocalSettingsDAL(dir, watch: false));

            var updated = ((ISettingUpdater)manager).Update(new Dictionary<string, string> { ["Poller.Retries"] = "9" });

            Assert.Equal(new[] { "Poller.Retries" }, updated);
            Assert.Equal(new Dictionary<string, string> { ["Poller.Retries"] = "9", ["Poller.Mode"] = "Slow" },
                JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(Path.Combine(dir, "settings.json"))));
        }

        [Fact]
        public void CacheCreatorMergesMetadataWithDatabaseValues()
        {
            var metadata = NewFolder();
            File.WriteAllText(Path.Combine(metadata, "a.json"),
                "[{\"Name\":\"Poller.Retries\",\"DefaultValue\":3},{\"Name\":\"Poller.Timeout\",\"DefaultValue\":\"00:01:00\"}]");
            File.WriteAllText(Path.Combine(metadata, "b.json"),
                "[{\"Name\":\"Poller.Retries\",\"DefaultValue\":4},{\"Name\":\"Poller.Mode\",\"DefaultValue\":\"Fast\"}]");
            File.WriteAllText(Path.Combine(metadata, "broken.json"), "{ not json");
            TempLocalSettingsDAL.Folder = NewFolder();

            SettingsCacheCreator<TempLocalSettingsDAL, JsonSettingMetadataDAL>.Execute(metadata,
                () => new Dictionary<string, string> { ["Poller.Mode"] = "Slow", ["Orphan"] = "x", ["Poller.Timeout"] = null });

            var saved = JsonConvert.DeserializeObject<Dictionary<string, string>>(
                File.ReadAllText(Path.Combine(TempLocalSettingsDAL.Folder, "settings.json")));
            Assert.Equal(new Dictionary<string, string>
            {
                ["Poller.Retries"] = "3", ["Poller.Timeout"] = "00:01:00", ["Poller.Mode"] = "Slow"
            }, saved);
            Assert.Equal(saved, new TempLocalSettingsDAL().Load());
        }
    }
}
