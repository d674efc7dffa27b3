using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using log4net.Appender;
using log4net.Config;
using ValteMex.SyslogServer.BulkInsert;
using ValteMex.SyslogServer.BulkInsert.Utility;
using ValteMex.SyslogServer.DAL;
using ValteMex.SyslogServer.Engine.Implementation.SQLite;
using ValteMex.SyslogServer.ForwardToLoggly;
using ValteMex.SyslogServer.SyslogAction;
using Xunit;
using Definitions = ValteMex.SyslogServer.Engine.Definitions;

namespace Syslog.Tests
{
    public class SyslogTests
    {
        // Action type numbers as the front end registers them.
        private const short LogToDatabase = 1;
        private const short ForwardToCloudLog = 2;

        private static SyslogMessage Message(string text) => new SyslogMessage
        {
            Date = "2024-05-01", Time = "10:00:00", Priority = 13, Facility = 1, Level = 5, PeerName = "router1", CleanMessageText = text
        };

        /// <summary>The cloud log service's bulk endpoint, played by a listener on this machine.</summary>
        private sealed class BulkEndpoint : IDisposable
        {
            private readonly HttpListener listener = new HttpListener();
            public readonly ConcurrentQueue<(string Path, string Body)> Requests = new ConcurrentQueue<(string, string)>();
            public string Url { get; }

            public BulkEndpoint()
            {
                Url = $"http://127.0.0.1:{(global::Shared.FreePort.OnLoopback())}/";
                listener.Prefixes.Add(Url);
                listener.Start();
                new Thread(() =>
                {
                    try
                    {
                        while (true)
                        {
                            var ctx = listener.GetContext();
                            using (var reader = new StreamReader(ctx.Request.InputStream))
                                Requests.Enqueue((ctx.Request.HttpMethod + " " + ctx.Request.Url.AbsolutePath, reader.ReadToEnd()));
                            ctx.Response.StatusCode = 200;
                            ctx.Response.Close();
                        }
                    }
                    catch (Exception) { }
                }) { IsBackground = true }.Start();
            }

            public void Dispose() => listener.Close();
        }

        [Fact]
        public void FrontEnd_ForwardsEveryMessageInBulk_OneUploaderPerSetting()
        {
            using (var endpoint = new BulkEndpoint())
            {
                var manager = new ActionManager();
                manager.Register(LogToDatabase, typeof(SqlServerBulkInsert));
                manager.Register(ForwardToCloudLog, typeof(LogglyUploader));

                var settingA = new[] { "tokenA", "2", "60000", endpoint.Url };
                var settingB = new[] { "tokenB", "2", "60000", endpoint.Url };
                for (int i = 0; i < 3; i++)
                    Assert.True(manager.PerformAction(ForwardToCloudLog, (string[])settingA.Clone(), Message("a" + i)));
                Assert.True(manager.PerformAction(ForwardToCloudLog, settingB, Message("b0")));
                Assert.False(manager.PerformAction(99, settingA, Message("unregistered")));

                manager.Dispose(); // sends what is left

                var requests = endpoint.Requests.ToList();
                Assert.All(requests, r => Assert.StartsWith("POST /bulk/token", r.Path));
                var lines = requests.SelectMany(r => r.Body.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(l => (r.Path, Line: l))).ToList();
                Assert.Equal(4, lines.Count);
                Assert.Equal(3, lines.Count(l => l.Path == "POST /bulk/tokenA/tag/PelvaRenServer"));
                Assert.Contains(lines, l => l.Path == "POST /bulk/tokenB/tag/PelvaRenServer" && l.Line.EndsWith("tag=\"PelvaRen Server\"] b0"));
                Assert.All(lines, l => Assert.Matches(@"^<13>1 \d{4}-\d\d-\d\dT\d\d:\d\d:\d\dZ router1 - - - \[token[AB]@41058 ", l.Line));
                Assert.Equal(2, requests.Count(r => r.Path.Contains("tokenA"))); // one uploader: a full batch of 2, then the rest
            }
        }

        [Fact]
        public void ForwardToUnreachableAddress_LogsTheFailureAndShutsDown()
        {
            var memory = new MemoryAppender();
            BasicConfigurator.Configure(memory);
            var uploader = new LogglyUploader();
            uploader.Initialize(new[] { "token", "1", "60000", $"http://127.0.0.1:{(global::Shared.FreePort.OnLoopback())}/" });

            uploader.Add(Message("lost"));
            uploader.Dispose();

            Assert.Contains(memory.GetEvents(), e => e.RenderedMessage.StartsWith("LogglyUploader.BatchAction failed"));
        }

        [Fact]
        public void TimedBatcher_FlushesBySizeAndByTime()
        {
            var bySize = new BlockingCollection<List<int>>();
            using (var batcher = new TimedBatcher<int>(2, Timeout.Infinite, 1, bySize.Add))
            {
                batcher.Add(1);
                batcher.Add(2);
                Assert.True(bySize.TryTake(out var batch, 5000));
                Assert.Equal(new[] { 1, 2 }, batch);
            }

            var byTime = new BlockingCollection<List<int>>();
            using (var batcher = new TimedBatcher<int>(100, 50, 1, byTime.Add))
            {
                batcher.Add(7);
                Assert.True(byTime.TryTake(out var batch, 5000));
                Assert.Equal(new[] { 7 }, batch);
            }
        }

        [Fact]
        public void GenericDataReader_GivesTheBatchInTableColumnOrder()
        {
            var batch = new List<SyslogEntity> { new SyslogEntity(Message("hello")), new SyslogEntity(Message("world")) };
            var reader = new GenericDataReader<SyslogEntity>(batch);

            Assert.Equal(new[] { "MsgDate", "MsgTime", "MsgPriority", "MsgHostname", "MsgText" },
                Enumerable.Range(0, reader.FieldCount).Select(reader.GetName));
            Assert.True(reader.Read());
            var values = new object[5];
            reader.GetValues(values);
            Assert.Equal(new object[] { "2024-05-01", "10:00:00", "User.Notice", "router1", "hello" }, values);
            Assert.True(reader.Read());
            Assert.Equal("world", reader.GetString(4));
            Assert.False(reader.Read());
        }

        [Fact]
        public void SQLiteWrapper_CreatesInsertsReadsAndReportsErrors()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
            Definitions.SQLiteConnection connection = new SQLiteConnectionImpl { ConnectionString = "Data Source=" + file };
            connection.Open();
            Assert.Equal(SQLiteObjectStateEnum.sqliteStateOpen, connection.State);

            void Execute(string sql) => new SQLiteCommandImpl { ActiveConnection = connection, CommandText = sql }.Execute();
            Execute("CREATE TABLE Messages (Host TEXT, Text TEXT)");
            Execute("INSERT INTO Messages VALUES ('router1', 'link up')");
            Execute("INSERT INTO Messages VALUES ('router2', 'link down')");
            var errors = (SQLiteErrorsImpl)connection.Errors;
            Assert.Empty(errors);

            using (var cmd = new System.Data.SQLite.SQLiteCommand("SELECT Host, Text FROM Messages ORDER BY Host", connection.SQLiteConnection))
            using (var reader = cmd.ExecuteReader())
            {
                var rows = new List<string>();
                while (reader.Read()) rows.Add(reader.GetString(0) + ":" + reader.GetString(1));
                Assert.Equal(new[] { "router1:link up", "router2:link down" }, rows);
            }

            Execute("INSERT INTO Missing VALUES (1)");
            Assert.Contains("no such table", Assert.Single(errors).Description);

            connection.Close();
            Assert.Equal(SQLiteObjectStateEnum.sqliteStateClosed, connection.State);
            File.Delete(file);
        }
    }
}
