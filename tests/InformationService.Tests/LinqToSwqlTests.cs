using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Linq;
using ValteMex.InformationService.Linq;
using ValteMex.InformationService.Linq.Plugins.Core.Orion;
using ValteMex.InformationService.Linq.Plugins.OLM.Orion;
using Xunit;

namespace InformationService.Tests
{
    public class LinqToSwqlTests
    {
        /// <summary>
        /// Answers every query with one fixed table and records the SWQL it was sent, in place of a
        /// service endpoint.
        /// </summary>
        private class TableProxy : LinqProxy
        {
            private readonly DataTable table;
            public string LastQuery;
            public TableProxy(DataTable table) { this.table = table; Settings.DisableHierarchicalBinding = true; }
            public override ILogger Logger => new NullLogger();
            public override DataTable Query(string command, IDictionary<string, object> parameters = null) { LastQuery = command; return table; }
            public override object GetResultForQuery(Func<IQueryable> queryable) => null;
            public override void Dispose() { }
            public override XElement QueryXml(string command, IDictionary<string, object> parameters, bool hierarchical) => throw new NotSupportedException();
            public override T Invoke<T>(string entity, string method, object[] parameters) => throw new NotSupportedException();
            public override string Create(string entityType, IDictionary<string, object> properties) => throw new NotSupportedException();
            public override IDictionary<string, object> Read(string uri) => throw new NotSupportedException();
            public override void Update(string uri, IDictionary<string, object> propertiesToUpdate) => throw new NotSupportedException();
            public override void Delete(string uri) => throw new NotSupportedException();
            public override void BulkDelete(string[] uris) => throw new NotSupportedException();
            public override void ClearQueries() { }
            public override void AddResultForQuery(Func<IQueryable> queryable, Func<object> result) { }
        }

        private class NullLogger : ILogger
        {
            public void DebugFormat(string format, params object[] args) { }
        }

        [Fact]
        public void WhereOrderBySelect_TranslatesToSwql()
        {
            var ctx = new SwisContext(new TableProxy(null));
            var query = ctx.Entity<EventTypes>()
                .Where(e => e.EventType > 5)
                .OrderByDescending(e => e.Name)
                .Select(e => new { e.EventType, e.Name });

            string swql = query.ToString().Replace("\r", "");
            Assert.StartsWith("SELECT t0.EventType,t0.Name\nFROM Orion.EventTypes AS t0\nWHERE (t0.EventType > @p0)\nORDER BY t0.Name DESC", swql);
        }

        [Fact]
        public void OrderingBeforeTake_StaysInTheSelectWithTop()
        {
            var ctx = new SwisContext(new TableProxy(null));
            var query = ctx.Entity<Container>().OrderByDescending(c => c.Name).Take(2).Select(c => new { c.Name, c.ContainerID });

            string swql = query.ToString().Replace("\r", "");
            Assert.Contains("SELECT TOP 2 t0.ContainerID,t0.Name\n\tFROM Orion.Container AS t0\n\tORDER BY t0.Name DESC\n) AS t2", swql);
        }

        [Fact]
        public void GroupedAndSortedQuery_WritesGroupByBeforeOrderBy()
        {
            var ctx = new SwisContext(new TableProxy(null));
            var query = ctx.Entity<EventTypes>()
                .OrderBy(e => e.Name)
                .GroupingBy(e => new object[] { e.Name }, (e, a) => new { e.Name, Max = a.Max(e.EventType) });

            string swql = query.ToString().Replace("\r", "");
            Assert.Equal("SELECT t0.Name,MAX(t0.EventType) AS EventType\nFROM Orion.EventTypes AS t0\nGROUP BY t0.Name\nORDER BY t0.Name", swql);
        }

        [Fact]
        public void Query_RowsComeBackProjected()
        {
            var table = new DataTable();
            table.Columns.Add("EventType", typeof(int));
            table.Columns.Add("Name", typeof(string));
            table.Rows.Add(7, "Node Down");
            table.Rows.Add(9, DBNull.Value);
            var proxy = new TableProxy(table);
            var ctx = new SwisContext(proxy);

            var rows = ctx.Entity<EventTypes>().Where(e => e.EventType > 5).Select(e => new { e.EventType, e.Name }).ToList();

            Assert.Contains("FROM Orion.EventTypes", proxy.LastQuery);
            Assert.Equal(2, rows.Count);
            Assert.Equal(7, rows[0].EventType);
            Assert.Equal("Node Down", rows[0].Name);
            Assert.Null(rows[1].Name);
        }

        [Fact]
        public void ContainerUnmanageDatesComeBackAsDates()
        {
            var from = new DateTime(2024, 3, 1, 8, 0, 0);
            var table = new DataTable();
            table.Columns.Add("ContainerID", typeof(int));
            table.Columns.Add("UnManageFrom", typeof(DateTime));
            table.Columns.Add("UnManageUntil", typeof(DateTime));
            table.Rows.Add(1, from, from.AddHours(4));
            var ctx = new SwisContext(new TableProxy(table));

            var row = ctx.Entity<Container>().Select(c => new { c.ContainerID, c.UnManageFrom, c.UnManageUntil }).ToList().Single();

            Assert.Equal(from, row.UnManageFrom);
            Assert.Equal(from.AddHours(4), row.UnManageUntil);
        }
    }
}
