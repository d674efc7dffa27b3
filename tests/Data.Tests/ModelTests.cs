using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using ValteMex.Database.Entities.Contracts;
using ValteMex.Database.Entities.Contracts.Attributes;
using ValteMex.Database.Entities.Contracts.Models;
using ValteMex.Database.Shared.Models;
using ValteMex.Netflow.Utils;
using ValteMex.Netflow.Utils.Averagers;
using Xunit;

namespace Data.Tests
{
    public class ModelTests
    {
        [DbEntity(EntityName = "NodeStats")]
        private class NodeStats
        {
            [DbEntityKeyColumn] public int NodeId { get; set; }
            [DbEntityPartitionColumn(PartitionType = PartitionType.PolledStableData)] public string Caption { get; set; }
            [DbEntityPartitionColumn(PartitionType = PartitionType.PolledStableData)] public int Cpu { get; set; }
            [DbEntityPartitionColumn(PartitionType = PartitionType.CustomProperties, PartitionId = 2)] public DateTime? Seen { get; set; }
            public string NotStored { get; set; }
        }

        private class RecordingContext : SchemaManagerContextBase
        {
            public string Name;
            public List<KeyDefinition> Keys;
            public List<PartitionDefinition> Partitions;

            public override void CreateEntity(string entityName, IEnumerable<KeyDefinition> keys, IEnumerable<PartitionDefinition> partitions)
            {
                Name = entityName;
                Keys = keys.ToList();
                Partitions = partitions.ToList();
            }
        }

        [Fact]
        public void CreateEntity_FromAttributes_GroupsColumnsByPartition()
        {
            var context = new RecordingContext();
            context.CreateEntity(typeof(NodeStats));

            Assert.Equal("NodeStats", context.Name);
            Assert.Equal("NodeId", context.Keys.Single().Name);
            Assert.Equal(2, context.Partitions.Count);
            var polled = context.Partitions.Single(p => p.PartitionType == PartitionType.PolledStableData);
            Assert.Equal(1, polled.PartitionId);
            Assert.Equal(new[] { "Caption", "Cpu" }, polled.Properties.Select(p => p.Name).OrderBy(n => n));
            Assert.True(context.Partitions.Single(p => p.PartitionId == 2).Properties.Single().IsNullable);
        }

        [Fact]
        public void CreateEntity_WithoutDbEntityAttribute_Throws()
        {
            Assert.Throws<ArgumentException>(() => new RecordingContext().CreateEntity(typeof(RecordingContext)));
        }

        private class ClockedAverage : AverageOverTime<long, LongAverager>
        {
            public DateTime Clock = new DateTime(2024, 1, 1);
            public ClockedAverage() : base(TimeSpan.FromSeconds(10)) { }
            protected override DateTime Now => Clock;
        }

        [Fact]
        public void AverageOverTime_DropsValuesOlderThanItsDuration()
        {
            var average = new ClockedAverage();
            average.AddValue(100);
            average.Clock = average.Clock.AddSeconds(5);
            average.AddValue(20);
            average.AddValue(40);
            Assert.Equal(53, average.Average);

            average.Clock = average.Clock.AddSeconds(6);
            Assert.Equal(30, average.Average);
            Assert.Equal(60, average.RunningTotal);
        }

        [Fact]
        public void IpRange_EndingAtTheBroadcastAddress_Ends()
        {
            var range = IpAddressRangeResolver.GetIPRange(IPAddress.Parse("255.255.255.254"), IPAddress.Parse("255.255.255.255"));

            Assert.Equal(new[] { "255.255.255.254", "255.255.255.255" }, range.Take(3).Select(ip => ip.ToString()));
        }

        [Fact]
        public void InstallHelper_KeepsPreConfiguredFlagInTheRegistry()
        {
            InstallHelper.SetSqlConnectionPreConfiguredRegistry(1);
            Assert.True(InstallHelper.IsSqlConnectionPreConfigured());

            InstallHelper.DeleteSqlConnectionPreConfiguredRegistry();
            Assert.False(InstallHelper.IsSqlConnectionPreConfigured());
        }
    }
}
