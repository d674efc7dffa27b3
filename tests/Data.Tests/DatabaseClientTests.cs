using System;
using System.Data;
using System.Data.SQLite;
using ValteMex.Database.Client;
using ValteMex.Database.Client.Common;
using Xunit;

namespace Data.Tests
{
    public class DatabaseClientTests
    {
        private static IConnection<SQLiteConnection> OpenWithTable()
        {
            var connection = new GenericDatabase<SQLiteConnection>("Data Source=:memory:").OpenConnection();
            connection.Command("CREATE TABLE Items (Value INTEGER)").ExecuteNonQuery();
            return connection;
        }

        private static long Count(IConnection connection) => (long)connection.Command("SELECT COUNT(*) FROM Items").ExecuteScalar();

        [Fact]
        public void CompletedTransaction_CommitsParameterizedCommand()
        {
            using (var connection = OpenWithTable())
            {
                using (var transaction = connection.OpenTransaction(IsolationLevel.Serializable))
                {
                    transaction.Command("INSERT INTO Items (Value) VALUES (@value)", new SQLiteParameter("@value", 42)).ExecuteNonQuery();
                    transaction.Complete();
                }

                Assert.Equal(42L, connection.Command("SELECT Value FROM Items").ExecuteScalar());
            }
        }

        [Fact]
        public void NestedTransaction_CompleteDoesNotCommitWhenTheOuterRollsBack()
        {
            using (var connection = OpenWithTable())
            {
                using (var outer = connection.OpenTransaction(IsolationLevel.Serializable))
                {
                    using (var inner = outer.OpenTransaction(IsolationLevel.Serializable))
                    {
                        inner.Command("INSERT INTO Items (Value) VALUES (1)").ExecuteNonQuery();
                        inner.Complete();
                        Assert.Throws<InvalidOperationException>(() => inner.Rollback());
                    }

                    outer.Rollback();
                }

                Assert.Equal(0L, Count(connection));
            }
        }

        [Fact]
        public void DisposedConnection_RefusesCommands()
        {
            var connection = OpenWithTable();
            connection.Dispose();

            Assert.Throws<ObjectDisposedException>(() => connection.AssertConnection());
        }
    }
}
