using System;

namespace ValteMex.Orion.Core.Common.Swis
{
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Reflection;
    using System.Xml.Linq;

    using ValteMex.InformationService.Linq;

    public class SwisLinqProxy : LinqProxy
    {
        static SwisLinqProxy()
        {
            proxyGenericInvokeMethod = GetProxyGenericInvokeMethod();
        }

        internal SwisLinqProxy(SwisConnectionProxy swisProxy)
        {
            if (swisProxy == null)
            {
                throw new ArgumentNullException("swisProxy");
            }

            this.proxy = swisProxy;

            this.logger = new SwisLinqProxyLogger();
        }

        public override ILogger Logger => logger;

        private readonly Dictionary<string, object> storages = new Dictionary<string, object>();

        /// <summary>
        /// Deletes the specified group of entities.
        /// </summary>
        public override void BulkDelete(string[] uris)
        {
            this.proxy.BulkDelete(uris);
        }

        /// <summary>
        /// Creates an entity.
        /// </summary>
        public override string Create(string entityType, IDictionary<string, object> properties)
        {
            return this.proxy.Create(entityType, properties);
        }

        /// <summary>
        /// Deletes an entity.
        /// </summary>
        public override void Delete(string uri)
        {
            this.proxy.Delete(uri);
        }

        /// <summary>
        /// Executes a query and presents the result in XML format.
        /// </summary>
        /// <param name="command">
        /// A query command.
        /// </param>
        /// <param name="parameters">
        /// The query parameters.
        /// </param>
        /// <param name="hierarchical">
        /// A value indicating whether the XML should be transformed into hierarchical structure.
        /// </param>
        public override XElement QueryXml(string command, IDictionary<string, object> parameters, bool hierarchical)
        {
            return this.proxy.QueryXml(command, parameters, hierarchical);
        }

        /// <summary>
        /// Executes a query and returns the output as a table.
        /// </summary>
        /// <param name="command">
        /// A query command.
        /// </param>
        /// <param name="parameters">
        /// The parameters.
        /// </param>
        /// <returns>An output from a query as a set of records (a table).</returns>
        public override DataTable Query(string command, IDictionary<string, object> parameters = null)
        {
            return parameters == null ? this.proxy.Query(command) : this.proxy.Query(command, parameters);
        }

        /// <summary>
        /// Returns the properties of the entity.
        /// </summary>
        public override IDictionary<string, object> Read(string uri)
        {
            return this.proxy.Read(uri);
        }

        /// <summary>
        /// Updates an entity.
        /// </summary>
        public override void Update(string uri, IDictionary<string, object> propertiesToUpdate)
        {
            this.proxy.Update(uri, propertiesToUpdate);
        }

        /// <summary>
        /// Dispose of local variables and resources.
        /// </summary>
        public override void Dispose()
        {
            if (this.proxy != null)
            {
                this.proxy.Dispose();
            }
        }

        public override T Invoke<T>(string entity, string method, object[] parameters) 
        {
            return (T)proxyGenericInvokeMethod.MakeGenericMethod(typeof(T)).Invoke(proxy, new object[] { entity, method, parameters });
        }

        #region Proxy setting

        /// <summary>
        /// Clears all query results until this point.
        /// </summary>
        public override void ClearQueries()
        {
            this.storages.Clear();
        }

        /// <summary>
        /// Stores a result for the query.
        /// </summary>
        public override void AddResultForQuery(Func<IQueryable> queryable, Func<object> result)
        {
            if (queryable == null)
            {
                throw new ArgumentNullException("queryable");
            }

            if (result == null)
            {
                throw new ArgumentNullException("result");
            }

            string queryableToString = queryable().ToString();
            string queryableString = queryableToString.Substring(0, queryableToString.IndexOf("parameters", StringComparison.OrdinalIgnoreCase));

            this.storages.Add(queryableString, result());
        }

        /// <summary>
        /// Gets the result stored for the query.
        /// </summary>
        public override object GetResultForQuery(Func<IQueryable> queryable)
        {
            if (queryable == null)
            {
                throw new ArgumentNullException("queryable");
            }

            if (this.storages.Count > 0)
            {
                object val;
                string queryableToString = queryable().ToString();
                string queryableString = queryableToString.Substring(0, queryableToString.IndexOf("parameters", StringComparison.OrdinalIgnoreCase));
                if (this.storages.TryGetValue(queryableString, out val))
                {
                    return val;
                }
            }

            return null;
        }

        #endregion
        private static MethodInfo GetProxyGenericInvokeMethod()
        {
            return (MethodInfo)typeof(SwisConnectionProxy).FindMembers(
                MemberTypes.Method,
                BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.Instance,
                (memberInfo, methodName) =>
                {
                    return memberInfo.Name == (string)methodName && ((MethodInfo)memberInfo).IsGenericMethod;
                },
                "Invoke"
            ).First();
        }

        /// <summary>
        /// The proxy.
        /// </summary>
        private readonly SwisConnectionProxy proxy;
        private readonly ILogger logger;
        private static readonly MethodInfo proxyGenericInvokeMethod;
    }
}
