using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using ValteMex.Netflow.FastBit.Client;
using ValteMex.Netflow.FastBit.Client.Querying;
using Tests.Shared;
using Xunit;

namespace Netflow.Tests
{
    public class FastBitClientTests
    {
        private static FastBitQuery TopSourcesQuery()
        {
            var query = new FastBitQuery { FromClause = new FastBitFromClause(FastBitTables.Flows.TableName) };
            query.SelectClause.Add(FastBitTables.Flows.SourceIP);
            query.SelectClause.Add(new FastBitSelectElement("SUM(Bytes)", "Bytes", typeof(long)));
            query.WhereClause.AddCondition(QueryHelper.BuildIPRangeWhereCondition(FastBitTables.Flows.SourceIP, "10.0.0.9 - 10.0.0.1"));
            query.OrderByClause.Add(new FastBitOrderByElement("Bytes", FastBitOrderByElement.OrderBy.Desc));
            query.Limit = 10;
            return query;
        }

        [Fact]
        public async Task FlowQuery_TravelsAsQueryRequestOverNetTcpTo127001()
        {
            var query = TopSourcesQuery();
            Assert.Equal("SELECT SourceIP, SUM(Bytes) AS Bytes\r\nFROM Flows \r\nWHERE ((SourceIP BETWEEN 167772161 AND 167772169))\r\n\r\nORDER BY Bytes DESC\r\nWITH LIMIT 10",
                query.ToString());

            // The flow-storage server is not in the tree: this listener takes the net.tcp preamble,
            // acknowledges it and keeps the request that follows.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            string address = "net.tcp://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/orion/nta/FlowStorageService";
            var server = Task.Run(() =>
            {
                var received = new MemoryStream();
                using (var client = listener.AcceptTcpClient())
                {
                    var stream = client.GetStream();
                    var buffer = new byte[8192];
                    received.Write(buffer, 0, stream.Read(buffer, 0, buffer.Length));
                    stream.WriteByte(0x0B);
                    int n;
                    while (!Encoding.UTF8.GetString(received.ToArray()).Contains("FBQueryRequest") && (n = stream.Read(buffer, 0, buffer.Length)) > 0)
                        received.Write(buffer, 0, n);
                }
                listener.Stop();
                return Encoding.UTF8.GetString(received.ToArray());
            });

            OrionCertificate.Ensure();
            using (var connection = new FastBitRemoteConnection(address))
            {
                connection.Open();
                var command = new FastBitCommand(connection);
                // The listener hangs up instead of answering; the command reports it as a plain Exception.
                Assert.Throws<Exception>(() => command.ExecuteDataTable(query));
            }

            string request = await server;
            Assert.Contains(address, request);
            Assert.Contains("INTAFastBitServerService/QueryDataExt", request);
            Assert.Contains("SourceIP, SUM(Bytes) AS Bytes", request);
            Assert.Contains("((SourceIP BETWEEN 167772161 AND 167772169))", request);
            Assert.Contains("Bytes DESC", request);
        }

        [Fact]
        public void HavingClause_WrapsTheQuery_AndMovesOrderAndLimitOut()
        {
            var query = TopSourcesQuery();
            query.HavingClause.AddCondition("Bytes", ConditionOperator.Greater, 1000);

            var request = query.GetSerializableQuery();

            Assert.Equal("SourceIP, Bytes", request.SelectClause);
            Assert.Equal("(Bytes > 1000)", request.WhereClause);
            Assert.Equal("Bytes DESC", request.OrderByClause);
            Assert.Equal(10, request.Limit);
            Assert.Equal("Flows", request.FromQueryClause.FromTableClause);
            Assert.Equal(string.Empty, request.FromQueryClause.OrderByClause);
            Assert.Equal(-1, request.FromQueryClause.Limit);
        }

        [Fact]
        public void InnerQuery_RefusesColumnWithoutOuterAggregation()
        {
            var query = new FastBitQuery { FromClause = new FastBitFromClause(TopSourcesQuery()) };
            query.SelectClause.Add(FastBitTables.Flows.SourceIP.ForOuterAggregation(OuterAggregation.None));
            query.SelectClause.Add(FastBitTables.Flows.Bytes);

            var ex = Assert.Throws<InvalidOperationException>(() => query.GetSerializableQuery());
            Assert.Equal("Cannot use column 'Bytes' in outer query without OuterAggregation.", ex.Message);
        }

        [Fact]
        public void IPPrefix_BecomesRangeOfItsAddresses()
        {
            Assert.Equal("(SourceIP BETWEEN 167772160 AND 167837695)",
                QueryHelper.BuildIPAddressWhereCondition(FastBitTables.Flows.SourceIP, "10.0").ToString());
            Assert.Throws<ArgumentOutOfRangeException>(() => QueryHelper.BuildIPAddressWhereCondition(FastBitTables.Flows.SourceIP, "10.300"));
        }

        [Fact]
        public void IPWithEmptyOctet_MatchesAnyValueOfThatOctet()
        {
            Assert.Equal("(SourceIP BETWEEN 167772160 AND 184549375) AND ((SourceIP & 65535) BETWEEN 1280 AND 1535)",
                QueryHelper.BuildIPAddressWhereCondition(FastBitTables.Flows.SourceIP, "10..5").ToString());
        }

        [Fact]
        public void StringCondition_IsQuotedAndEscaped()
        {
            var where = new FastBitWhereClause().AddCondition("ApplicationName", ConditionOperator.Like, @"O'Neil\%");
            Assert.Equal(@"(ApplicationName LIKE 'O\'Neil\\%')", where.ToString());
            Assert.Throws<InvalidOperationException>(() => where.AddCondition("Port = 80"));
        }

        [Fact]
        public void Connection_RefusesAddressOtherThanNetTcpOrNetPipe()
        {
            var connection = new FastBitRemoteConnection("http://127.0.0.1/orion/nta/FlowStorageService");
            var ex = Assert.Throws<ArgumentOutOfRangeException>(() => connection.Open());
            Assert.Equal("serverAddress", ex.ParamName);
        }
    }
}
