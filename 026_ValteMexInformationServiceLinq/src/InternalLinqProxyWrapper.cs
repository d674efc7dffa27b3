/*
 * Adapts any ILinqProxy to the abstract LinqProxy base by forwarding every member unchanged to the
 * wrapped instance, so SwisContext can accept either kind. Because it derives from LinqProxy, the
 * wrapper has its own default Settings object rather than settings taken from the wrapped proxy.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Linq;

namespace ValteMex.InformationService.Linq
{
    internal class InternalLinqProxyWrapper : LinqProxy
    {
        /// <summary>
        /// Not checked for null, so a null proxy fails only at the first forwarded call.
        /// </summary>
        private readonly ILinqProxy proxy;

        public InternalLinqProxyWrapper(ILinqProxy proxy)
        {
            this.proxy = proxy;
        }

        /// <summary>
        /// Disposing the wrapper also disposes the wrapped proxy, so the wrapper owns it.
        /// </summary>
        public override void Dispose()
        {
            proxy.Dispose();
        }

        public override ILogger Logger => proxy.Logger;

        public override XElement QueryXml(string command, IDictionary<string, object> parameters, bool hierarchical)
        {
            return proxy.QueryXml(command, parameters, hierarchical);
        }

        /// <summary>
        /// The parameters value is always passed on explicitly, so the wrapped proxy's own default
        /// is never used.
        /// </summary>
        public override DataTable Query(string command, IDictionary<string, object> parameters=null)
        {
            return proxy.Query(command, parameters);
        }

        public override T Invoke<T>(string entity, string method, object[] parameters)
        {
            return proxy.Invoke<T>(entity, method, parameters);
        }

        public override string Create(string entityType, IDictionary<string, object> properties)
        {
            return proxy.Create(entityType, properties);
        }

        public override IDictionary<string, object> Read(string uri)
        {
            return proxy.Read(uri);
        }

        public override void Update(string uri, IDictionary<string, object> propertiesToUpdate)
        {
            proxy.Update(uri, propertiesToUpdate);
        }

        public override void Delete(string uri)
        {
            proxy.Delete(uri);
        }

        public override void BulkDelete(string[] uris)
        {
            proxy.BulkDelete(uris);
        }

        public override void ClearQueries()
        {
            proxy.ClearQueries();
        }

        /// <summary>
        /// Cache lookups and additions both go to the wrapped proxy, so the cache lives there.
        /// </summary>
        public override object GetResultForQuery(Func<IQueryable> queryable)
        {
            return proxy.GetResultForQuery(queryable);
        }

        public override void AddResultForQuery(Func<IQueryable> queryable, Func<object> result)
        {
            proxy.AddResultForQuery(queryable, result);
        }
    }
}
