using System.Collections.Generic;
using System.Linq;
using ValteMex.Orion.Core.Common.InformationService;
using ValteMex.Orion.Core.Reporting;
using ValteMex.Reporting;
using ValteMex.Reporting.Models.Data;
using ValteMex.Reporting.Models.Selection;
using Xunit;

namespace Reporting.Tests
{
    public class CustomSwqlQueryTests
    {
        /// <summary>
        /// The custom query's columns as the report's field provider lists them (under "db", by alias),
        /// which the web report's data source factory hands to the query.
        /// </summary>
        internal sealed class ColumnFields : IDataSourceFieldProvider
        {
            private readonly List<Field> fields;

            public ColumnFields(params string[] columns)
            {
                fields = columns.Select(c => new Field
                {
                    RefID = new FieldRef("db", c, "System.String"),
                    Name = c,
                    DisplayName = c,
                    DataTypeInfo = new DataDeclaration { DataType = new DataType("System.String"), DeclType = DataDeclarationType.Text }
                }).ToList();
            }

            public IEnumerable<FieldsGroup> GetGroups() => Enumerable.Empty<FieldsGroup>();
            public IEnumerable<FieldsCategory> GetCategories(string groupId) => Enumerable.Empty<FieldsCategory>();
            public IEnumerable<FieldsCategory> GetCategories() => Enumerable.Empty<FieldsCategory>();
            public IEnumerable<Field> GetFields(string categoryId) => fields;
            public IEnumerable<Field> GetFields() => fields;
            public Field GetField(string fieldRefID) => fields.First(f => f.RefID.ToString() == fieldRefID);
            public bool TryGetField(FieldRef fieldRef, out Field field) { field = fields.FirstOrDefault(f => f.RefID.Equals(fieldRef)); return field != null; }
            public bool TryGetTimeField(FieldRef fieldRefId, out Field field) { field = null; return false; }
            public IEnumerable<Field> GetDataSeriesFields(FieldRef fieldRefId) => Enumerable.Empty<Field>();
            public IEnumerable<Field> GetAncestorDisplayNameFields(FieldRef fieldRefId) => Enumerable.Empty<Field>();
            public bool IsAccessibleFrom(string sourceEntityName, FieldRef fieldRefId) => true;
        }

        [Fact]
        public void CustomSwqlBecomesASubqueryWithItsMacrosResolved()
        {
            var dataSource = new DataSource
            {
                Type = DataSourceType.CustomSWQL,
                MasterEntity = "Orion.Nodes",
                CommandText = "SELECT N.Caption, N.Vendor FROM Orion.Nodes N WHERE N.Vendor = ${vendor} AND N.LastBoot < ${ToTime}",
                QueryContext = new[] { new KeyValuePair<string, string>("Vendor", "O'Neil") }
            };
            var query = new DataTableQueryCustomSWQL(new InformationServiceProxyCreator(() => null), new ColumnFields("Caption", "Vendor"), dataSource);

            string swql = query.CreateQuery().Query;

            Assert.StartsWith("SELECT [data].[Caption] AS [Caption],[data].[Vendor] AS [Vendor]", swql);
            Assert.Contains("FROM (SELECT N.Caption, N.Vendor FROM Orion.Nodes N WHERE N.Vendor = 'O''Neil' AND N.LastBoot < '", swql);
            Assert.DoesNotContain("${", swql);
            Assert.Matches(@"N\.LastBoot < '\d{4}-\d\d-\d\dT\d\d:\d\d:\d\d'\) AS data", swql);
        }

        [Fact]
        public void NotInOperatorKeepsOnlyValuesOutsideTheList()
        {
            var notIn = new OperatorNotIn();

            Assert.Equal(true, notIn.Evaluate("Cisco", "Juniper"));
            Assert.Equal(false, notIn.Evaluate("Cisco", "Cisco"));
        }
    }
}
