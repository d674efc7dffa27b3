using System;
using System.IO;
using ValteMex.Orion.Core.Common;
using Xunit;

namespace OrionCore.Tests
{
    public class NetObjectsTests
    {
        [Fact]
        public void CatalogueReadsSchemaFilesAndSkipsBrokenOnes()
        {
            var dir = Path.Combine(Path.GetTempPath(), "netobjects-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "Core.NetObjects"),
                "<NetObjects><NetObject Name=\"Node\" Prefix=\"N\" Table=\"Nodes\" EntityType=\"Orion.Nodes\" />" +
                "<NetObject Name=\"Interface\" Prefix=\"I\" EntityType=\"Orion.NPM.Interfaces\" /></NetObjects>");
            File.WriteAllText(Path.Combine(dir, "Broken.NetObjects"), "<NetObjects><NetObject");

            var mgr = new NetObjectTypeMgr(dir);

            Assert.Equal("Nodes", mgr.GetNetObjectType("Node").Table);
            Assert.Equal("I", mgr.GetNetObjectType("Interface").Prefix);
            Assert.Throws<ArgumentException>(() => mgr.GetNetObjectType("node"));
        }

        [Fact]
        public void StatusTextComesFromTheStringsAssembly()
        {
            Assert.Equal("Down", OrionObjectStatusHelper.GetLocalizedStatusText(2));
            Assert.Equal("Unknown", OrionObjectStatusHelper.GetLocalizedStatusTextFromStringInt("abc"));
            Assert.Equal("Unknown", OrionObjectStatusHelper.GetLocalizedStatusText(9999));
        }
    }
}
