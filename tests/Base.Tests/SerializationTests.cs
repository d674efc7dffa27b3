using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Security;
using Newtonsoft.Json;
using ValteMex.Serialization.Json;
using ValteMex.Serialization.Json.Binders;
using Xunit;

namespace Base.Tests
{
    public class Envelope
    {
        public object Payload { get; set; }
        public IPAddress Address { get; set; }
    }

    public class NodeInfo
    {
        public string Caption { get; set; }
    }

    public class SerializationTests
    {
        [Fact]
        public void RoundTripsWithKnownAndWellKnownTypes()
        {
            var json = SerializationHelper.ToJson(new Envelope { Payload = new NodeInfo { Caption = "r1" }, Address = IPAddress.Parse("10.0.0.1") });
            Assert.Contains("\"10.0.0.1\"", json);

            var known = new ReadOnlyCollection<Type>(new[] { typeof(NodeInfo) });
            var back = SerializationHelper.FromJson<Envelope>(json, known);
            Assert.Equal("r1", Assert.IsType<NodeInfo>(back.Payload).Caption);
            Assert.Equal(IPAddress.Parse("10.0.0.1"), back.Address);

            // Without a known-type list only the embedded well-known list applies.
            var denied = Assert.Throws<JsonSerializationException>(() => SerializationHelper.FromJson<Envelope>(json));
            Assert.IsType<SecurityException>(denied.InnerException);

            var listJson = SerializationHelper.ToJson(new Envelope { Payload = new List<string> { "a", "b" } });
            var stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(listJson));
            Assert.Equal(new[] { "a", "b" }, Assert.IsType<List<string>>(SerializationHelper.Deserialize<Envelope>(stream).Payload));
        }

        [Fact]
        public void BlackListWinsOverWhiteListIncludingGenericArguments()
        {
            var binder = new SecurityBinder(new[] { typeof(ProcessStartInfo), typeof(List<Process>) });
            Assert.Throws<SecurityException>(() => binder.BindToType("System", "System.Diagnostics.ProcessStartInfo"));
            Assert.Throws<SecurityException>(() => binder.BindToType("mscorlib",
                "System.Collections.Generic.List`1[[System.Diagnostics.Process, System]]"));
            Assert.Throws<SecurityException>(() => binder.BindToType("mscorlib", "System.Version"));
        }

        [Fact]
        public void DataSetRoundTripsThroughTableConverter()
        {
            var set = new DataSet();
            var table = set.Tables.Add("Nodes");
            table.Columns.Add("NodeID", typeof(int));
            table.Columns.Add("Caption", typeof(string));
            table.Columns.Add("LastSync", typeof(DateTime)).DateTimeMode = DataSetDateTime.Utc;
            table.Rows.Add(1, "r1", new DateTime(2024, 1, 2, 3, 4, 5, DateTimeKind.Utc));
            table.Rows.Add(2, DBNull.Value, DBNull.Value);
            set.Tables.Add("Empty").Columns.Add("X", typeof(long));

            var back = SerializationHelper.FromJson<DataSet>(SerializationHelper.ToJson(set));

            Assert.Equal(new[] { "Nodes", "Empty" }, new[] { back.Tables[0].TableName, back.Tables[1].TableName });
            var nodes = back.Tables["Nodes"];
            Assert.Equal(typeof(DateTime), nodes.Columns["LastSync"].DataType);
            Assert.Equal(DataSetDateTime.Utc, nodes.Columns["LastSync"].DateTimeMode);
            Assert.Equal("r1", nodes.Rows[0]["Caption"]);
            Assert.Equal(new DateTime(2024, 1, 2, 3, 4, 5), nodes.Rows[0]["LastSync"]);
            Assert.Equal(DBNull.Value, nodes.Rows[1]["Caption"]);
            Assert.Equal(typeof(long), back.Tables["Empty"].Columns["X"].DataType);
        }
    }
}
