using System;
using System.Data;
using System.Threading;
using ValteMex.Orion.Core.Common;
using Xunit;

namespace OrionCore.Tests
{
    public class QueryChangeNotifierTests
    {
        private sealed class Rows : IQueryChangeDataProvider
        {
            public volatile string Value = "a";

            public IDataReader GetDataReader(string sqlQuery)
            {
                var table = new DataTable();
                table.Columns.Add("ID", typeof(int));
                table.Columns.Add("Name", typeof(string));
                table.Rows.Add(1, Value);
                return table.CreateDataReader();
            }
        }

        [Fact]
        public void ChangesAreReportedAgainAfterStopAndStart()
        {
            var rows = new Rows();
            var changed = new AutoResetEvent(false);
            var notifier = new QueryChangeNotifier(rows) { SqlQuery = "SELECT ID, Name FROM Items", PollingInterval = TimeSpan.FromMilliseconds(50) };
            notifier.OnQueryChanged += (sender, e) => changed.Set();

            notifier.Start();
            Assert.True(changed.WaitOne(TimeSpan.FromSeconds(10)));
            notifier.Stop();

            rows.Value = "b";
            notifier.Start();
            try
            {
                Assert.True(changed.WaitOne(TimeSpan.FromSeconds(10)));
            }
            finally
            {
                notifier.Stop();
            }
        }
    }
}
