using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using ValteMex.MapEngine.Helpers.NTMIntegration.TransferModels;
using ValteMex.NTM.NAIntegrationLogic.Helpers;
using ValteMex.NTM.NAIntegrationLogic.SWISIntegration;
using Xunit;

namespace NTM.Tests
{
    public class MapExportTests : IDisposable
    {
        // The keys the exporter reads from the Windows credential store, given here directly.
        private static readonly byte[] InitialVector = Enumerable.Range(1, 16).Select(i => (byte)i).ToArray();
        private static readonly byte[] Key = Enumerable.Range(100, 32).Select(i => (byte)i).ToArray();

        private readonly string _folder = Path.Combine(Path.GetTempPath(), "ntm-export-" + Guid.NewGuid().ToString("N"));

        public MapExportTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        private static ProxyMapData CreateMap()
        {
            var map = new ProxyMapData { MapName = "Office", Size = new Size(800, 600) };
            map.NodeCollection.Add(new ProxyNodeData { NodeID = 1, IPAddress = "127.0.0.1", SnmpVersion = 2, SysName = "core-sw", NodeStylePosition = new Point(10, 20) });
            map.NodeCollection.Add(new ProxyNodeData { NodeID = 2, IPAddress = "127.0.0.2", SnmpVersion = 3, SysName = "edge-rt" });
            map.InterfaceCollection.Add(new ProxyInterfaceData { NodeId = 1, InterfaceId = 11, Index = 1, Name = "Gi0/1", InterfaceSpeed = 1e9 });
            map.InterfaceCollection.Add(new ProxyInterfaceData { NodeId = 2, InterfaceId = 21, Index = 3, Name = "Fa0/3", InterfaceSpeed = 1e8 });
            map.EdgeCollection.Add(new ProxyEdgeData { SourceNodeId = 1, TargetNodeId = 2, SourceInterfaceId = 11, TargetInterfaceId = 21, Label = "uplink", Color = Color.Red });
            return map;
        }

        // Writes the proxy file the way the importer (ImportHelper, GetPasswordIfRequired) reads it:
        // an archive holding the encrypted map XML and the SHA-1 of its UTF-16 text.
        private string Export(ProxyMapData map)
        {
            string xml = SerializationHelper.ToXmlString(map);
            string proxyFile = Path.Combine(_folder, map.MapName + TransferHelper.ProxyFileExtesion);
            File.WriteAllBytes(proxyFile, EncryptionHelper.EncryptStringToBytes(InitialVector, Key, xml));
            ArchiveHelper.AddFileToZip(proxyFile, EncryptionHelper.GetSHA1Checksum(Encoding.Unicode.GetBytes(xml)), true, TransferHelper.ProxyFileExtesion);
            return proxyFile;
        }

        [Fact]
        public void ExportedMap_ImportsBackWithNodesInterfacesAndEdges()
        {
            string proxyFile = Export(CreateMap());

            Assert.True(ArchiveHelper.IsPasswordProtectedFile2(proxyFile));
            var files = ArchiveHelper.GetZipedFilesBytes2(proxyFile);
            string xml = EncryptionHelper.DecryptStringFromBytes(InitialVector, Key, files.First(f => f.Key.EndsWith(".ntmmap")).Value);
            Assert.Equal(files["CheckSum"], EncryptionHelper.GetSHA1Checksum(Encoding.Unicode.GetBytes(xml)));
            var map = SerializationHelper.FromXmlString<ProxyMapData>(xml);

            Assert.Equal("Office", map.MapName);
            Assert.Equal(new Size(800, 600), map.Size);
            Assert.Equal(new[] { "core-sw", "edge-rt" }, map.NodeCollection.Select(n => n.SysName));
            Assert.Equal(new Point(10, 20), map.NodeCollection[0].NodeStylePosition);
            Assert.Equal(new[] { "Gi0/1", "Fa0/3" }, map.InterfaceCollection.Select(i => i.Name));
            var edge = Assert.Single(map.EdgeCollection);
            Assert.Equal((1, 2, 11, 21, "uplink"), (edge.SourceNodeId, edge.TargetNodeId, edge.SourceInterfaceId.Value, edge.TargetInterfaceId.Value, edge.Label));
            Assert.Equal(Color.Red.ToArgb(), edge.Color.ToArgb());
        }

        [Fact]
        public void WrongKey_IsReportedAsCryptographicException()
        {
            string proxyFile = Export(CreateMap());
            byte[] encrypted = ArchiveHelper.GetZipedFilesBytes2(proxyFile).First(f => f.Key.EndsWith(".ntmmap")).Value;
            byte[] otherKey = Enumerable.Reverse(Key).ToArray();

            Assert.Throws<CryptographicException>(() => EncryptionHelper.DecryptStringFromBytes(InitialVector, otherKey, encrypted));
        }

        [Fact]
        public void ArchiveWithoutChecksum_IsNotPasswordProtected()
        {
            string file = Path.Combine(_folder, "plain" + TransferHelper.ProxyFileExtesion);
            File.WriteAllText(file, "<map/>");
            ArchiveHelper.AddFileToZip(file, null, true, TransferHelper.ProxyFileExtesion);

            Assert.False(ArchiveHelper.IsPasswordProtectedFile2(file));
            Assert.Equal("<map/>", Encoding.UTF8.GetString(ArchiveHelper.GetZipedFilesBytes2(file)["plain.ntmmap"]));
        }

        [Fact]
        public void ExportDetails_RoundTripWithPipeInMapName()
        {
            var details = new NTMMapExportDetails { MapName = "a|b", NAMapId = "42", IsNew = false, NACreationDate = new DateTime(2024, 5, 6, 7, 8, 9, DateTimeKind.Local) };

            var parsed = new NTMMapExportDetails(details.MergeDetailsString());

            Assert.Equal(("a_b", "42", false), (parsed.MapName, parsed.NAMapId, parsed.IsNew));
            Assert.Equal(details.NACreationDate, parsed.NACreationDate);
        }
    }
}
