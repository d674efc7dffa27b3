using System.Collections.Generic;
using ValteMex.Data.Query.Expressions;
using ValteMex.Data.SWQL;
using ValteMex.Data.Utility;
using ValteMex.Data.Entity.Mapping;
using ValteMex.Data.Entity.SchemaModel;
using System.Diagnostics.CodeAnalysis;

namespace ValteMex.Data.Query
{
    /// <summary>
    /// The interface that all data providers must implement
    /// </summary>
    public interface IDataProvider : ISchemaProvider
    {
        /// <summary>
        /// Provider info
        /// </summary>
        DataProviderInfo ProviderInfo { get; }

        /// <summary>
        /// Called once on query engine instance initialization
        /// </summary>
        /// <param name="serviceHost"></param>
        void Start(IServiceHost serviceHost);

        /// <summary>
        /// Determines whether entity (table) index value uniquely maps to the row. This means Filter() method on IToople allows for quick scans for specific values
        /// </summary>
        /// <param name="entityRef"></param>
        /// <returns></returns>
        bool EntitySupportsFilters(IStorageEntityReference entityRef);

        /// <summary>
        /// Return a relation for the table.
        /// in case of SupportPassthrough is true this call is mimicking select from
        /// otherwise a toople is created for each row of a table (entity)
        /// </summary>
        /// <param name="entityRef">The entity reference.</param>
        /// <param name="properties">The properties to return in the toople.</param>
        /// <returns>An enumeration of tooples correspoding to the entityRef (table).</returns>
        IEnumerable<IToople> CreateRelation(IStorageEntityReference entityRef, IEnumerable<IProperty> properties);

        /// <summary>
        /// Return a relation for the table with respect to the given filter
        /// in case of SupportPassthrough is true this call is mimicking select from with a WHERE filter clause
        /// otherwise a toople is created for each row of a table (entity) that match the filter
        /// </summary>
        /// <param name="entityRef">The entity reference.</param>
        /// <param name="properties"></param>
        /// <param name="filter"></param>
        /// <returns>An enumeration of tooples correspoding to the entityRef (table) and the filter.</returns>
        IEnumerable<IToople> CreateFilteredRelation(IStorageEntityReference entityRef, IEnumerable<IProperty> properties, IExpression filter);

        /// <summary>
        /// Return a relation for the select statement
        /// </summary>
        /// <param name="selectStatement">The select statment</param>
        /// <returns>An enumeration of tooples correspoding to the select from statement.</returns>
        IEnumerable<IToople> CreateRelation(ISelectStatement selectStatement, IEnumerable<FieldMetadata> fieldsMetadata);

        /// <summary>
        /// Return true/false if the table provider supports passthrough of specific columns
        /// </summary>
        /// <param name="tableName">The table name to check.</param>
        /// <param name="columns">The columns to check. If its null, it will return the value that will be used
        /// when no columns are specified</param>
        /// <returns>bool value representing whether the table provider supports passthrough</returns>
        bool TableSupportPassThrough(string tableName, IEnumerable<string> columns);

        /// <summary>
        /// Specify whether the Provider should be instructed to attempt to do passthrough 
        /// which will engage the provider to issue the original/source select statements against the underlying 
        /// storage engines as opposed to entity model. For some types of providers (i.e. SQL) this will boost performance significantly.
        /// </summary>
        bool SupportPassThrough { get; }

        /// <summary>
        /// Translate database type to CLR type
        /// </summary>
        TypeInformation TranslateType(string type);


        /// <summary>
        /// Determines if a storage object supports the capability for making new data
        /// </summary>
        /// <param name="storage"></param>
        /// <returns></returns>
        bool StorageSupportsCreate(IStorageElement storage);

        /// <summary>
        /// Determines if a storage object supports the capability for updating data
        /// </summary>
        /// <param name="storage"></param>
        /// <returns></returns>
        bool StorageSupportsUpdate(IStorageElement storage);

        /// <summary>
        /// Determines if a storage object supports the capability for deleting data
        /// </summary>
        /// <param name="storage"></param>
        /// <returns></returns>
        bool StorageSupportsDelete(IStorageElement storage);

        /// <summary>
        /// Create a new instance of data within the referenced storage object buffered in columns
        /// </summary>
        /// <param name="storage">storage to create new instance of data within</param>
        /// <param name="columns">columns to create by primary key</param>
        /// <returns>dictionary of set columns which by default is all the columns supplied - storage and provider </returns>
        IDictionary<string, object> Create(IStorageElement storage, IDictionary<string, object> columns);

        /// <summary>
        /// Create a new instance of data within the referenced storage object buffered in columns
        /// </summary>
        /// <param name="storage">storage to create new instance of data within</param>
        /// <param name="keyColumns">columns to serve as primary key for create</param>
        /// <param name="columns">keys and columns to create by primary key</param>
        void Create(IStorageElement storage, IDictionary<string,object> keyColumns, IDictionary<string, object> columns);
        
        /// <summary>
        /// Update existng instances of data within the referenced storage object buffered in columns
        /// </summary>
        /// <param name="storage">storage in which to update the data</param>
        /// <param name="keyColumnsList">list of columns to serve as primary key for updating storage</param>
        /// <param name="columnsToUpdate">columns to update by primary key list in keyColumnsList</param>
        void Update(IStorageElement storage, IDictionary<string,object>[] keyColumnsList, IDictionary<string, object> columnsToUpdate);

        /// <summary>
        /// Delete existng instances of data within the referenced storage object buffered in columns
        /// </summary>
        /// <param name="storage">storage in which to delete the data</param>
        /// <param name="keyColumnsList">list of columns to serve as primary key for updating storage</param>
        void Delete(IStorageElement storage, IDictionary<string,object>[] keyColumnsList);
    }

    /// <summary>
    /// Backwards compatible interface that offers batch create capability.
    /// When used by core, a DPCatalog decorator nexts calls to res of its dp's, until
    /// DA is fixed to use latest, assuming no out of box dps implement this interface. 
    /// </summary>
    public interface IDataProvider2: IDataProvider
    {
        /// <summary>
        /// Create columns in the specified storage, one set of columns per dictionary.
        /// </summary>
        /// <param name="storage">Result table</param>
        /// <param name="columns">Collection of column sets</param>
        /// <returns> Dictionaries of all columns with id's added</returns>
        /// <remarks>
        /// Current project need for this method is to create result table with temporary staging table such
        /// that consumer can assume any exception like timeout, will not result in partial data stored.
        /// Also, added value is to support bulk inserts.
        /// </remarks>
        IEnumerable<IDictionary<string, object>> Create(IStorageElement storage,
            IEnumerable<IDictionary<string, object>> columns);

    }

    /// <summary>
    /// Looks up data providers by provider name or by entity; the Try methods return false instead
    /// of throwing when nothing is found.
    /// </summary>
    [SuppressMessage("Microsoft.Architecture", "RCS1060:Avoid static classes with suffix 'Helper'.", Justification = "Interface")]
    public interface IDataProviderCatalog : IFunctionRegistry
    {
        IEnumerable<IDataProvider> DataProviders { get; }
        bool TryGetDataProviderForEntity(string key, out IDataProvider foundDataProvider);
        bool TryGetDataProvider(string providerName, out IDataProvider dataProvider);
        IDataProvider GetDataProviderForEntity(IStorageElement entityType);
    }


    /// <summary>
    /// This interaface returns the statistics count from the storage layer for individual storage entities.
    /// </summary>
    public interface IDataProviderStatistics
    {
        /// <summary>
        /// Retrieves the row count for individual mapping fragment, grouped by storage element
        /// </summary>
        /// <param name="mappingFragments">A collection of mapping fragments for which to retrieve the row counts</param>
        /// <returns>Dictionary containing the row counts for individual mapping fragments. May contain null values if the data provider cannot return the row count.</returns>
        IDictionary<IMappingFragment, long?> GetTotalRowCount(IEnumerable<IMappingFragment> mappingFragments);
    }

    /// <summary>
    /// This marker interface indicates that the provider performs some storage element cleanup/unloading upon
    /// work done post schema update completion.
    /// </summary>
    public interface IDataProviderCleanupSupport
    {
        /// <summary>
        /// This output method is called upon a Core-level schema update, right after all the CoreSchemaProviders finished executing CleanupAfterInitialize()
        /// </summary>
        void CleanupBeforeSchemaUpdate();
    }
}
