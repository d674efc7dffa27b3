using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SQLite;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Practices.TransientFaultHandling;
using ValteMex.ApiProxyFactory;
using ValteMex.Data;
using ValteMex.Data.SQL;
using ValteMex.Database.Shared;
using ISqlHelper = ValteMex.Database.Shared.Helpers.ISqlHelper;
using ValteMex.HighAvailability.Contract.Model;
using ValteMex.Orion.FluentSqlClientProxy;
using ValteMex.Orion.HighAvailability.Api.DataAccess;
using Xunit;

namespace Data.Tests
{
    /// <summary>
    /// Named by the SWConnectionStringProvider setting in App.config: a SQL Server address on this
    /// machine where nothing listens, so every job ends in SqlClient's own connection failure.
    /// </summary>
    public class UnreachableSqlServer : IConnectionStringProvider
    {
        public const string Value = "Data Source=127.0.0.1,1;Initial Catalog=ValteMex;User ID=sa;Password=secret;Connect Timeout=1";

        public string ConnectionString { get; set; } = Value;
    }

    public class SqlJobsTests
    {
        [Fact]
        public void SqlHelper_RunsItsParameterizedCommandThroughSqlClientWithTheConfiguredConnectionString()
        {
            var command = SqlHelper.GetTextCommand("SELECT CurrentValue FROM Settings WHERE SettingID = @id");
            command.Parameters.AddWithValue("@id", "SWNetPerfMon-Settings-Test");

            Assert.Throws<SqlException>(() => SqlHelper.ExecuteScalar(command));
            Assert.Equal(UnreachableSqlServer.Value, DatabaseFunctions.ConnectionString);
            Assert.Equal("@id", command.Parameters[0].ParameterName);
        }

        // Hands the shared SQL helper one open in-memory SQLite connection as the one it opens itself.
        private sealed class SQLiteConnectionFactory : IConnectionFactory
        {
            public readonly SQLiteConnection Connection = new SQLiteConnection("Data Source=:memory:");

            public Task<IDbConnection> CreateAndOpenAsync(CancellationToken cancellation = default) => Task.FromResult(CreateAndOpen());
            public IDbConnection CreateAndOpen() { Connection.Open(); return Connection; }
            public SqlConnection RetrieveSqlConnection(IDbConnection connection) => throw new NotSupportedException();
        }

        [Fact]
        public async Task DatabaseSharedSqlHelper_ReaderAsyncThatFailsClosesTheConnectionItOpened()
        {
            var factory = new SQLiteConnectionFactory();
            var disposed = false;
            factory.Connection.Disposed += (sender, e) => disposed = true;
            ISqlHelper helper = new ValteMex.Database.Shared.Helpers.SqlHelper(factory);

            await Assert.ThrowsAsync<SQLiteException>(() => helper.ExecuteReaderAsync("SELECT Value FROM Missing"));
            Assert.True(disposed);
        }

        [Fact]
        public void DatabaseSharedSqlHelper_ReaderThatFailsClosesTheConnectionItOpened()
        {
            var factory = new SQLiteConnectionFactory();
            var disposed = false;
            factory.Connection.Disposed += (sender, e) => disposed = true;
            ISqlHelper helper = new ValteMex.Database.Shared.Helpers.SqlHelper(factory);

            Assert.Throws<SQLiteException>(() => helper.ExecuteReader("SELECT Value FROM Missing"));
            Assert.True(disposed);
        }

        [Fact]
        public void FluentSqlClientProxy_TakesItsConnectionFromDatabaseFunctions()
        {
            using (var proxy = new FluentSqlClientProxyFactory().Create(RetryStrategy.NoRetry))
            {
                var command = proxy.PrepareTextCommand("SELECT @value").WithParameter("@value", 1);
                var failure = Assert.Throws<ApiProxyException>(() => command.ExecuteScalar());
                Assert.IsType<SqlException>(failure.InnerException);
            }
        }

        // A client whose every scalar query fails with the given SQL Server error, counting its calls.
        private sealed class FailingSqlClient : ISqlClient
        {
            private readonly SqlException error;
            public int Calls;

            public FailingSqlClient(int number, byte errorClass, string message)
            {
                var errorCtor = typeof(SqlError).GetConstructors(BindingFlags.NonPublic | BindingFlags.Instance).OrderBy(c => c.GetParameters().Length).First();
                var errorArgs = new object[] { number, (byte)1, errorClass, "127.0.0.1", message, string.Empty, 1 }
                    .Concat(errorCtor.GetParameters().Skip(7).Select(p => p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null)).ToArray();
                var errors = (SqlErrorCollection)Activator.CreateInstance(typeof(SqlErrorCollection), true);
                typeof(SqlErrorCollection).GetMethod("Add", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(errors, new[] { errorCtor.Invoke(errorArgs) });
                error = (SqlException)typeof(SqlException).GetMethod("CreateException", BindingFlags.NonPublic | BindingFlags.Static, null, new[] { typeof(SqlErrorCollection), typeof(string) }, null)
                    .Invoke(null, new object[] { errors, "13.0" });
            }

            public object ExecuteScalar(IFluentSqlClientCommand command) { Calls++; throw error; }
            public int ExecuteNonQuery(IFluentSqlClientCommand command) => throw new NotSupportedException();
            public T ExecuteScalar<T>(IFluentSqlClientCommand command) => throw new NotSupportedException();
            public IDataReader ExecuteReader(IFluentSqlClientCommand command) => throw new NotSupportedException();
            public T[] ExecuteReader<T>(IFluentSqlClientCommand command, Func<IDataReader, T> convert) => throw new NotSupportedException();
            public void ExecuteBulkCopy(IFluentSqlClientBulkCopy bulkCopy, DataRow[] dataRows) => throw new NotSupportedException();
            public void ExecuteBulkCopy(IFluentSqlClientBulkCopy bulkCopy, DataTable dataTable) => throw new NotSupportedException();
            public void ExecuteBulkCopy(IFluentSqlClientBulkCopy bulkCopy, IDataReader dataReader) => throw new NotSupportedException();
            public void Commit() { }
            public void Dispose() { }
        }

        [Fact]
        public void FluentSqlClientProxy_DoesNotRetryAStatementThatViolatesAConstraint()
        {
            // Error 547, class 16: the INSERT conflicts with a FOREIGN KEY constraint, as it will on every attempt.
            var client = new FailingSqlClient(547, 16, "The INSERT statement conflicted with the FOREIGN KEY constraint.");
            using (var proxy = new FluentSqlClientProxyFactory(new FixedInterval(3, TimeSpan.Zero), connection => client).Create())
            {
                var failure = Assert.Throws<SqlException>(() => proxy.PrepareTextCommand("INSERT INTO Nodes (EngineID) VALUES (99)").ExecuteScalar());
                Assert.Equal(547, failure.Number);
                Assert.Equal(1, client.Calls);
            }
        }

        private sealed class TableStorage : ISqlDataStorage
        {
            private readonly DataTable interfaces;
            private readonly DataTable members;

            public TableStorage(DataTable interfaces, DataTable members)
            {
                this.interfaces = interfaces;
                this.members = members;
            }

            public SqlCommand GetTextCommand(string commandText) => new SqlCommand(commandText);
            public IDataReader ExecuteReader(SqlCommand command) =>
                (command.CommandText.Contains("HA_PoolMemberInterfacesInfo ii") ? interfaces : members).CreateDataReader();
            public int ExecuteNonQuery(SqlCommand command) => throw new NotSupportedException();
            public object ExecuteScalar(SqlCommand command) => throw new NotSupportedException();
            public DataTable ExecuteDataTable(SqlCommand command) => throw new NotSupportedException();
        }

        [Fact]
        public void PoolMemberReadOperationsDal_NullColumnsFollowTheirRules()
        {
            var interfaces = new DataTable();
            interfaces.Columns.Add("PoolMemberId", typeof(int));
            interfaces.Columns.Add("InterfaceType", typeof(int));
            interfaces.Columns.Add("IPAddress", typeof(string));
            interfaces.Columns.Add("SubnetPrefixLength", typeof(int));
            interfaces.Columns.Add("IsDynamic", typeof(bool));
            interfaces.Rows.Add(5, 0, "10.0.0.5", 24, false);

            var members = new DataTable();
            foreach (var name in new[] { "PoolMemberId", "PoolId", "ElectionPriority", "Priority", "PreferredStatus", "Status", "ReasonOfFail" })
                members.Columns.Add(name, typeof(int));
            foreach (var name in new[] { "PreferredStatusRevision", "ReasonOfFailRevision", "HeartBeat", "PoolIdRevision" })
                members.Columns.Add(name, typeof(long));
            foreach (var name in new[] { "PoolMemberType", "HostName", "StatusMessage" })
                members.Columns.Add(name, typeof(string));
            members.Columns.Add("PreferredStatusTimestamp", typeof(DateTime));
            members.Columns.Add("LastHeartBeatTimestamp", typeof(DateTime));
            var row = members.NewRow();
            row["PoolMemberId"] = 5;
            row["ElectionPriority"] = 2;
            row["Priority"] = 3;
            row["PoolMemberType"] = "MainPoller";
            row["HostName"] = "orion1";
            row["LastHeartBeatTimestamp"] = new DateTime(2024, 1, 2, 3, 4, 5);
            members.Rows.Add(row);

            var member = new PoolMemberReadOperationsDal(new TableStorage(interfaces, members)).GetPoolMember(5);

            Assert.Equal("orion1", member.MemberInfo.HostName);
            Assert.Equal("10.0.0.5", member.MemberInfo.InterfacesInfo.Single().IPAddress.ToString());
            Assert.Equal(0UL, member.HeartBeat);
            Assert.Equal((PoolMemberStatusEnum)0, member.Status);
            Assert.Null(member.StatusMessage);
            Assert.Null(member.PreferredStatus);
            Assert.Null(member.PoolId);
            Assert.Equal(DateTimeKind.Utc, member.LastHeartBeatTimestamp.Kind);
            Assert.Equal(DateTime.MinValue, member.PreferredStatusTimestamp);
        }
    }
}
