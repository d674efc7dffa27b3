using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Core;
using ValteMex.Logging;
using ValteMex.Orion.Platform.Models;
using ValteMex.ServiceDirectory.LocalCache;
using Xunit;

namespace Foundation.Tests
{
    public class OpidTests
    {
        [Fact]
        public void ParseReadsSiteTypeAndIdsAndRoundTrips()
        {
            var opid = Opid.Parse("3_Orion.Nodes_5_7");
            Assert.Equal(3, opid.InstanceSiteId);
            Assert.Equal("Orion.Nodes", opid.EntityType);
            Assert.Equal(new[] { 5, 7 }, opid.EntityIds);
            Assert.Equal(opid, Opid.Parse(opid.ToString()));
            Assert.Null(Opid.Parse("Nodes_5").InstanceSiteId);
            Assert.Throws<ArgumentException>(() => Opid.Parse("no opid here"));
        }
    }

    public class DictionaryEqualityComparerTests
    {
        [Fact]
        public void NestedDictionariesCompareByContent()
        {
            var comparer = new DictionaryEqualityComparer<string, object>();
            var a = new Dictionary<string, object> { ["x"] = 1, ["inner"] = new Dictionary<string, int> { ["y"] = 2 } };
            var b = new Dictionary<string, object> { ["x"] = 1, ["inner"] = new Dictionary<string, int> { ["y"] = 2 } };
            var c = new Dictionary<string, object> { ["x"] = 1, ["inner"] = new Dictionary<string, int> { ["y"] = 3 } };
            Assert.True(comparer.Equals(a, b));
            Assert.False(comparer.Equals(a, c));
        }
    }

    public class LogTests
    {
        [Fact]
        public void WritesToTheConfiguredAppendersWithLevelEventIdAndLoggerName()
        {
            var appender = new MemoryAppender();
            BasicConfigurator.Configure(LogManager.GetRepository(typeof(Log).Assembly), appender);
            ((log4net.Repository.Hierarchy.Hierarchy)LogManager.GetRepository(typeof(Log).Assembly)).Root.Level = Level.All;
            var log = new Log();

            log.ErrorFormat("failed {0}", 42);
            log.Warn(7, "with id");
            using (log.Block("step")) { }

            var events = appender.GetEvents();
            Assert.Equal(typeof(LogTests).FullName, events[0].LoggerName);
            Assert.Equal("failed 42", events[0].RenderedMessage);
            Assert.Equal(7, events[1].Properties["EventID"]);
            Assert.Equal(Level.Trace, events[2].Level);
            Assert.Contains("step", events.Last().RenderedMessage);
        }
    }
}
