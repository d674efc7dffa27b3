using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.Xml;
using ValteMex.Data;
using ValteMex.Data.Entity.SchemaModel;
using ValteMex.Data.Query;
using ValteMex.Data.Query.Engine;
using ValteMex.Data.Query.Optimizer;
using ValteMex.Data.SWQL;
using ValteMex.Data.SWQL.AST;
using ValteMex.Data.Utility;
using Xunit;
using QualifiedName = ValteMex.Data.SWQL.AST.QualifiedName;

namespace InformationService.Tests
{
    // A schema with an abstract entity whose two derived types are both stored in the Items table:
    // how its verbs read, and how the engine plans queries over its entities.
    public class EntitySchemaTests
    {
        private const string SchemaXml = @"<schema>
  <providers><provider name='Memory' type='InformationService.Tests.MemoryDataProvider, InformationService.Tests' /></providers>
  <informationModel>
    <entity name='System.Entity' abstract='true' />
    <entity name='System.NullEntity' />
    <entity name='Test.Base' abstract='true'>
      <property name='ItemID' type='System.Int32' key='true' />
      <property name='Name' type='System.String' />
      <verb name='Keep' codebehind='Test.Verbs' preserverefs='true' />
      <verb name='Release' codebehind='Test.Verbs' preserverefs='false' />
    </entity>
    <entity name='Test.ItemA' base='Test.Base' />
    <entity name='Test.ItemB' base='Test.Base' />
  </informationModel>
  <storageModel>
    <storage name='Items' type='Table' provider='Memory' tableName='Items'>
      <keys><propertyRef name='ItemID' /></keys>
      <property name='ItemID' type='System.Int32' />
      <property name='Name' type='System.String' />
    </storage>
  </storageModel>
  <modelsMapping>
    <entityMapping entity='Test.ItemA'>
      <mappingFragment storage='Items'>
        <propertyMapping source='ItemID' destination='ItemID' />
        <propertyMapping source='Name' destination='Name' />
      </mappingFragment>
    </entityMapping>
    <entityMapping entity='Test.ItemB'>
      <mappingFragment storage='Items'>
        <propertyMapping source='ItemID' destination='ItemID' />
        <propertyMapping source='Name' destination='Name' />
      </mappingFragment>
    </entityMapping>
  </modelsMapping>
</schema>";

        private static ISchema LoadSchema()
        {
            using (var reader = XmlReader.Create(new System.IO.StringReader(SchemaXml)))
                return SchemaFile.Parse(reader).Resolve().Schema;
        }

        private static List<object[]> Run(string query)
        {
            var context = new QueryExecutionContext(LoadSchema(), new MemoryCatalog(new MemoryDataProvider()), new NoLimitations(),
                new GenericIdentity("admin"), "test", null);
            var host = new NoFederation();
            QueryExecutionContext.Current = context;
            try
            {
                var rows = new List<object[]>();
                using (IQueryResultReader reader = new QueryProcessor(host, host, host, host).CompileQueryExecutionPlan(query, context).GetReader())
                {
                    while (reader.MoveNext())
                        rows.Add(Enumerable.Range(0, reader.FieldCount).Select(reader.GetValue).ToArray());
                }
                return rows;
            }
            finally
            {
                QueryExecutionContext.ReleaseCurrent();
            }
        }

        [Fact]
        public void VerbPreservesReferencesOnlyWhenNotSetToFalse()
        {
            IEntityType entity;
            Assert.True(LoadSchema().GetEntity("Test.Base", out entity));

            Assert.True(entity.Verbs.Single(v => v.Name == "Keep").PreserveRefs);
            Assert.False(entity.Verbs.Single(v => v.Name == "Release").PreserveRefs);
        }

        [Fact]
        public void AbstractEntityReturnsTheRowsOfEachDerivedType()
        {
            var rows = Run("SELECT Name FROM Test.Base ORDER BY Name");

            Assert.Equal(new[] { "Alpha", "Alpha", "Beta", "Beta", "Gamma", "Gamma" }, rows.Select(r => (string)r[0]));
        }

        [Fact]
        public void FilterKeepsNoReferenceToAnExcludedAliasUnderNullTest()
        {
            IEntityType entity;
            LoadSchema().GetEntity("Test.ItemA", out entity);
            EntityExpression Column(string alias, string name) => new EntityExpression(new QualifiedName(alias), name, default(TypeInformation), null,
                new PropertyRef(new EntityRef(entity) { Alias = alias }, entity.GetProperties(true).Single(p => p.Name == name), alias + "." + name));
            var either = new BinaryExpression(ExpressionKind.Or,
                new BinaryExpression(ExpressionKind.Equal, Column("a", "ItemID"), ConstantExpression.Make(ValueType.Int, "1")),
                new BinaryExpression(ExpressionKind.Equal, Column("b", "Name"), ConstantExpression.Make(ValueType.String, "Beta")));

            var filtered = ExpressionFilter.Filter<SwqlExpression>(new UnaryExpression(UnaryOperator.IsNotNull, either), true, "a");

            Assert.DoesNotContain("[b]", filtered.ToString());
            Assert.Contains("[a].[ItemID]", filtered.ToString());
        }
    }
}
