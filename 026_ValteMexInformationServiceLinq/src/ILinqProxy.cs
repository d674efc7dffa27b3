using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Xml.Linq;

namespace ValteMex.InformationService.Linq
{
    /// <summary>
    /// None is 0, so a default AggregateTypes value means no aggregate.
    /// </summary>
    public enum AggregateTypes
    {
        /// <summary>
        /// Constant with "None" value.
        /// </summary>
        None = 0,
        /// <summary>
        /// Constant with "Avg" value.
        /// </summary>
        Avg,
        /// <summary>
        /// Constant with "Sum" value.
        /// </summary>
        Sum,
        /// <summary>
        /// Constant with "Count" value.
        /// </summary>
        Count,
        /// <summary>
        /// Constant with "Min" value.
        /// </summary>
        Min,
        /// <summary>
        /// Constant with "Max" value.
        /// </summary>
        Max
    }

    /// <summary>
    /// Entities are reached through this proxy: text queries, create, read, update and delete by
    /// URI, and prepared results for queries.
    /// </summary>
    public interface ILinqProxy : IDisposable
    {
        ILogger Logger { get; }
        XElement QueryXml(string command, IDictionary<string, object> parameters, bool hierarchical);
        DataTable Query(string command, IDictionary<string, object> parameters = null);
        T Invoke<T>(string entity, string method, object[] parameters);
        string Create(string entityType, IDictionary<string, object> properties);
        IDictionary<string, object> Read(string uri);
        void Update(string uri, IDictionary<string, object> propertiesToUpdate);
        void Delete(string uri);
        void BulkDelete(string[] uris);
        void ClearQueries();
        /// <summary>
        /// Returns the prepared result for a queryable, which AddResultForQuery supplies as a
        /// factory and ClearQueries removes.
        /// </summary>
        object GetResultForQuery(Func<IQueryable> queryable);
        void AddResultForQuery(Func<IQueryable> queryable, Func<object> result);
    }
}
