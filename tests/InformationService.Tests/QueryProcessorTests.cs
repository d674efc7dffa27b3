using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.Xml;
using ValteMex.Data;
using ValteMex.Data.Entity.SchemaModel;
using ValteMex.Data.Federation;
using ValteMex.Data.Query;
using ValteMex.Data.Query.Engine;
using ValteMex.Data.Query.Expressions;
using ValteMex.Data.SWQL;
using ValteMex.Data.Utility;
using Xunit;

namespace InformationService.Tests
{
    // The host's part: a schema, an in-memory data provider and the catalog that hands it to the
    // engine; the query runs through QueryProcessor and its rows come back through TupleResultReader.
    public class QueryProcessorTests
    {
        private const string SchemaXml = @"<schema>
  <providers><provider name='Memory' type='InformationService.Tests.MemoryDataProvider, InformationService.Tests' /></providers>
  <informationModel>
    <entity name='System.Entity' abstract='true' />
    <entity name='System.NullEntity' />
    <entity name='Test.Item'>
      <property name='ItemID' type='System.Int32' key='true' />
      <property name='Name' type='System.String' />
    </entity>
    <entity name='Orion.Engines'>
      <property name='EngineID' type='System.Int32' key='true' />
      <property name='ServerName' type='System.String' />
      <property name='ServerType' type='System.String' />
    </entity>
    <!-- No key in the model: the engine leaves the Uri of a keyless entity as the stored column. -->
    <entity name='System.Subscription'>
      <property name='EndpointAddress' type='System.String' />
      <property name='Uri' type='System.String' />
    </entity>
  </informationModel>
  <storageModel>
    <storage name='Items' type='Table' provider='Memory' tableName='Items'>
      <keys><propertyRef name='ItemID' /></keys>
      <property name='ItemID' type='System.Int32' />
      <property name='Name' type='System.String' />
    </storage>
    <storage name='Engines' type='Table' provider='Memory' tableName='Engines'>
      <keys><propertyRef name='EngineID' /></keys>
      <property name='EngineID' type='System.Int32' />
      <property name='ServerName' type='System.String' />
      <property name='ServerType' type='System.String' />
    </storage>
    <storage name='Subscriptions' type='Table' provider='Memory' tableName='Subscriptions'>
      <keys><propertyRef name='EndpointAddress' /></keys>
      <property name='EndpointAddress' type='System.String' />
      <property name='Uri' type='System.String' />
    </storage>
  </storageModel>
  <modelsMapping>
    <entityMapping entity='Test.Item'>
      <mappingFragment storage='Items'>
        <propertyMapping source='ItemID' destination='ItemID' />
        <propertyMapping source='Name' destination='Name' />
      </mappingFragment>
    </entityMapping>
    <entityMapping entity='Orion.Engines'>
      <mappingFragment storage='Engines'>
        <propertyMapping source='EngineID' destination='EngineID' />
        <propertyMapping source='ServerName' destination='ServerName' />
        <propertyMapping source='ServerType' destination='ServerType' />
      </mappingFragment>
    </entityMapping>
    <entityMapping entity='System.Subscription'>
      <mappingFragment storage='Subscriptions'>
        <propertyMapping source='EndpointAddress' destination='EndpointAddress' />
        <propertyMapping source='Uri' destination='Uri' />
      </mappingFragment>
    </entityMapping>
  </modelsMapping>
</schema>";

        public static ISchema LoadSchema()
        {
            using (var reader = XmlReader.Create(new System.IO.StringReader(SchemaXml)))
                return SchemaFile.Parse(reader).Resolve().Schema;
        }

        private static List<object[]> Run(string query, IDictionary<string, object> parameters = null)
        {
            ISchema resolved = LoadSchema();
            var provider = new MemoryDataProvider();
            var context = new QueryExecutionContext(resolved, new MemoryCatalog(provider), new NoLimitations(),
                new GenericIdentity("admin"), "test", parameters);
            var host = new NoFederation();
            var processor = new QueryProcessor(host, host, host, host);

            // The engine reads the query's context (its parameters among others) from the thread's
            // QueryExecutionContext.Current, which the host sets for the query's run.
            QueryExecutionContext.Current = context;
            try
            {
                var rows = new List<object[]>();
                using (IQueryResultReader reader = processor.CompileQueryExecutionPlan(query, context).GetReader())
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
        public void QueryPlanReturnsProviderRowsThroughTupleResultReader()
        {
            var rows = Run("SELECT ItemID, Name FROM Test.Item WHERE ItemID > @id ORDER BY ItemID DESC",
                new Dictionary<string, object> { { "id", 1 } });

            Assert.Equal(new[] { "3:Gamma", "2:Beta" }, rows.Select(r => r[0] + ":" + r[1]));
        }

        [Fact]
        public void UnknownEntityIsRejected()
        {
            var error = Assert.Throws<EntityNotFoundException>(() => Run("SELECT Name FROM Test.Missing"));

            Assert.Contains("Test.Missing", error.Message);
        }
    }

    public class MemoryDataProvider : IDataProvider
    {
        private static readonly Dictionary<string, object[][]> Tables = new Dictionary<string, object[][]>
        {
            { "Items", new[] { new object[] { 1, "Alpha" }, new object[] { 2, "Beta" }, new object[] { 3, "Gamma" } } },
            // This machine is the primary engine; no subscription is stored.
            { "Engines", new[] { new object[] { 1, Environment.MachineName, "Primary" } } },
            { "Subscriptions", new object[0][] }
        };
        private static readonly Dictionary<string, string[]> Columns = new Dictionary<string, string[]>
        {
            { "Items", new[] { "ItemID", "Name" } },
            { "Engines", new[] { "EngineID", "ServerName", "ServerType" } },
            { "Subscriptions", new[] { "EndpointAddress", "Uri" } }
        };

        public DataProviderInfo ProviderInfo => new DataProviderInfo();
        public bool SupportPassThrough => false;
        public event EventHandler SchemaChanged { add { } remove { } }

        public void Initialize(ISchemaFactory schemafactory, ISchemaElementLookup<ISettingElement> settings, ISchemaElementLookup<IFunctionElement> functions) { }
        public IEnumerable<IProperty> GetEntityColumns(string entityName) => Enumerable.Empty<IProperty>();
        public void Start(IServiceHost serviceHost) { }
        public bool EntitySupportsFilters(IStorageEntityReference entityRef) => false;
        public bool TableSupportPassThrough(string tableName, IEnumerable<string> columns) => false;
        public TypeInformation TranslateType(string type) => TypeHelper.GetDataType(type);

        public IEnumerable<IToople> CreateRelation(IStorageEntityReference entityRef, IEnumerable<IProperty> properties)
        {
            var factory = (IToopleFactory)new ToopleFactory();
            foreach (var row in Tables[entityRef.Table.TableName])
            {
                var toople = factory.MakeToople(this, properties);
                int i = 0;
                foreach (var property in properties)
                    toople[i++] = row[Array.IndexOf(Columns[entityRef.Table.TableName], property.Name)];
                yield return toople;
            }
        }

        public IEnumerable<IToople> CreateFilteredRelation(IStorageEntityReference entityRef, IEnumerable<IProperty> properties, IExpression filter) => throw new NotSupportedException();
        public IEnumerable<IToople> CreateRelation(ISelectStatement selectStatement, IEnumerable<FieldMetadata> fieldsMetadata) => throw new NotSupportedException();
        public bool StorageSupportsCreate(IStorageElement storage) => false;
        public bool StorageSupportsUpdate(IStorageElement storage) => false;
        public bool StorageSupportsDelete(IStorageElement storage) => false;
        public IDictionary<string, object> Create(IStorageElement storage, IDictionary<string, object> columns) => throw new NotSupportedException();
        public void Create(IStorageElement storage, IDictionary<string, object> keyColumns, IDictionary<string, object> columns) => throw new NotSupportedException();
        public void Update(IStorageElement storage, IDictionary<string, object>[] keyColumnsList, IDictionary<string, object> columnsToUpdate) => throw new NotSupportedException();
        public void Delete(IStorageElement storage, IDictionary<string, object>[] keyColumnsList) => throw new NotSupportedException();
        public void Dispose() { }
    }

    public class MemoryCatalog : IDataProviderCatalog
    {
        private readonly IDataProvider provider;

        public MemoryCatalog(IDataProvider provider) { this.provider = provider; }

        public IEnumerable<IDataProvider> DataProviders => new[] { provider };
        public bool TryGetDataProviderForEntity(string key, out IDataProvider foundDataProvider) { foundDataProvider = provider; return true; }
        public bool TryGetDataProvider(string providerName, out IDataProvider dataProvider) { dataProvider = provider; return providerName == "Memory"; }
        public IDataProvider GetDataProviderForEntity(IStorageElement entityType) => provider;

        // No functions are registered with this catalog.
        public void RegisterFunctions(IDataProvider provider, IEnumerable<FunctionInfo> functions) => throw new NotSupportedException();
        public void RegisterFunction(IDataProvider provider, FunctionInfo function) => throw new NotSupportedException();
        public void RegisterFunctionResolver(IDataProvider provider, Func<string, FunctionInfo> functionResolver) => throw new NotSupportedException();
        public FunctionInfo GetFunction(string functionName) => null;
        public bool GetFunction(IDataProvider provider, string functionName, out FunctionInfo funcInfo) { funcInfo = null; return false; }
        public TypeInformation GetFunctionReturnType(string functionName, IEnumerable<TypeInformation> paramTypes) => throw new ParserException("Function " + functionName + " not found");
        public IFunctionExpression MakeFunction(string functionName, IEnumerable<IExpression> arguments) => throw new ParserException("Function " + functionName + " not found");
        public IFunctionExpression MakeFunction(string functionName, IEnumerable<IExpression> arguments, TypeInformation returnType) => throw new ParserException("Function " + functionName + " not found");
    }

    public class NoLimitations : ILimitationProvider
    {
        public IQueryExpr ApplyLimitations(ISchema schema, IQueryExpr query, IIdentity identity) => query;
        public ISelectStatement ApplyLimitationsToEntities(ISchema schema, ISelectStatement select, IIdentity identity) => select;
        public bool SupportEntityLimitation => false;
        public bool SupportStorageLimitation => false;
    }

    // A single, unfederated site with no statistics collection.
    public class NoFederation : IFederatedSiteRegistry, IFederationSettingsProvider, ISiteEntityLookup, IQueryStatisticsService
    {
        public IEnumerable<IFederatedSiteInfo> Sites => Enumerable.Empty<IFederatedSiteInfo>();
        public IFederatedSiteInfo GetSiteForProvider(string providerName) => null;
        public bool FederationEnabled => false;
        public int LocalSiteId => 0;
        public string GetProviderForEntity(IEntityType entityType) => entityType.ProviderName;
        public ILookup<int, IEntityType> MapEntitiesToSites(IEnumerable<IEntityType> entityTypes) => entityTypes.ToLookup(e => 0);
        public int GetSiteId(IEntityType entityType) => 0;
        public bool IsUriForRemoteHost(string uriString) => false;
        public bool IsRemoteHost(string host) => false;
        public IFederatedSiteInfo GetSiteForHost(string swisHost) => null;
        public IFederatedSiteInfo GetSiteInfoForUri(string uriString) => null;
        public int GetSiteIdForUri(string uriString) => 0;
        public void LogToStatistics(string query, TimeSpan executionTime, int? rows, QueryStatisticsType type) { }
        public void LogToStatistics(string query, TimeSpan executionTime, int? rows, QueryStatisticsType type, IQueryExecutionContext executionContext) { }
        public bool IsEnabled => false;
        public void EnableForActiveQuery() { }
        public IQueryExecutionContextStatistics GetStatisticsContext() => null;
        public IQueryExecutionContextStatistics GetStatisticsContext(IQueryExecutionContext context) => null;
    }
}
