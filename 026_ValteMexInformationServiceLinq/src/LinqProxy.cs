using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Linq;

namespace ValteMex.InformationService.Linq
{
    /// <summary>
    /// This is a public class for the LINQ Proxy. Base class for proxy that need a wRapper.
    /// </summary>
    public abstract class LinqProxy : ILinqProxy
    {
        /// <summary>
        /// A public mutable field, shared by everything that holds this proxy; changing it affects
        /// queries already using the proxy.
        /// </summary>
        public LinqProxySettings Settings = new LinqProxySettings();

        #region ILinqProxy implementation

            /// <summary>
            /// Disposing..
            /// </summary>
            public abstract void Dispose();

            public abstract ILogger Logger { get; }

        public abstract XElement QueryXml(string command, IDictionary<string, object> parameters, bool hierarchical);

        public abstract DataTable Query(string command, IDictionary<string, object> parameters = null);

        public abstract T Invoke<T>(string entity, string method, object[] parameters);

        public abstract string Create(string entityType, IDictionary<string, object> properties);

        public abstract IDictionary<string, object> Read(string uri);

        public abstract void Update(string uri, IDictionary<string, object> propertiesToUpdate);

        public abstract void Delete(string uri);

        public abstract void BulkDelete(string[] uris);

        /// <summary>
        /// Meant to empty the queryable-result cache that GetResultForQuery and AddResultForQuery
        /// use.
        /// </summary>
        public abstract void ClearQueries();

        /// <summary>
        /// Get result for given query from queryable-result cache.
        /// </summary>
        /// <param name="queryable">The lambda expression representing the queryable. </param>
        /// <returns></returns>
        public abstract object GetResultForQuery(Func<IQueryable> queryable);

        /// <summary>
        /// Add queryable-result pair to cache.
        /// </summary>
        /// <param name="queryable"></param>
        /// <param name="result"></param>
        public abstract void AddResultForQuery(Func<IQueryable> queryable, Func<object> result);

        #endregion
    }
}
