using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Common.Models;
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
    }
}
