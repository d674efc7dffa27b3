using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Common.Models.Alerts;
using ValteMex.Orion.Core.Common.Models.Mib;
using Xunit;

namespace OrionCore.Tests
{
    public class LinearizerAndModelsTests
    {
        [Fact]
        public void LinearizePutsAChainGivenInReverseAfterItsPrerequisites()
        {
            var items = new[]
            {
                Linearizer.CreateInputItem("D", new[] { "C" }),
                Linearizer.CreateInputItem("C", new[] { "B" }),
                Linearizer.CreateInputItem("B", new[] { "A" }),
                Linearizer.CreateInputItem("A", new string[0]),
            };

            Assert.Equal(new[] { "A", "B", "C", "D" }, Linearizer.Linearize(items, true, true));
        }

        [Fact]
        public void InterfaceKeepsCaseInsensitiveCustomPropertiesAfterARoundTrip()
        {
            var source = new Interface();
            source.CustomProperties["Owner"] = "noc";

            var serializer = new DataContractSerializer(typeof(Interface));
            var stream = new MemoryStream();
            serializer.WriteObject(stream, source);
            stream.Position = 0;
            var read = (Interface)serializer.ReadObject(stream);
            Assert.Equal("noc", read.CustomProperties["owner"]);

            var formatter = new BinaryFormatter();
            stream = new MemoryStream();
            formatter.Serialize(stream, source);
            stream.Position = 0;
            read = (Interface)formatter.Deserialize(stream);
            Assert.Equal("noc", read.CustomProperties["OWNER"]);
        }

        [Fact]
        public void AlertRequestsExportAsTwoContractsForTheActionService()
        {
            var exporter = new XsdDataContractExporter();
            exporter.Export(new[] { typeof(PageableActiveAlertRequest), typeof(PageableActiveAlertObjectRequest) });

            var schema = new StringBuilder();
            foreach (System.Xml.Schema.XmlSchema part in exporter.Schemas.Schemas("http://schemas.valtemex.com/2008/Core"))
                part.Write(new StringWriter(schema));
            Assert.Contains("name=\"PageableActiveAlertRequest\"", schema.ToString());
            Assert.Contains("name=\"PageableActiveAlertObjectRequest\"", schema.ToString());
        }

        [Fact]
        public void OidVariableTypeCrossesTheWireUnderItsOwnName()
        {
            var serializer = new NetDataContractSerializer();
            var stream = new MemoryStream();
            serializer.WriteObject(stream, new Oid { VariableType = OidVariableType.Enumeration });
            Assert.Contains(">Enumeration</VariableType>", Encoding.UTF8.GetString(stream.ToArray()));

            stream = new MemoryStream();
            serializer.WriteObject(stream, new Oid { VariableType = OidVariableType.Sequence });
            Assert.Contains(">Sequence</VariableType>", Encoding.UTF8.GetString(stream.ToArray()));
        }
    }
}
