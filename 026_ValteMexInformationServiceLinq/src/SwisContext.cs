using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using ValteMex.InformationService.Linq.Core;

namespace ValteMex.InformationService.Linq
{
    /// <summary>
    /// This is the LINQ Provider for the ValteMex Orion.
    /// </summary>
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class SwisContext : ISwisContext
    {
        /// <summary>
        /// Kept beside the provider so raw Query calls skip LINQ translation.
        /// </summary>
        private readonly LinqProxy linqProxy;

        /// <summary>
        /// Entry point to all queries using the Provider pattern (LINQ-style).<br />
        /// Constructor allocates query space and access hints to all entities
        /// </summary>
        /// <param name="proxy"> the proxy is either a injection or a new instance with a specific db.</param>
        public SwisContext(ILinqProxy proxy) : this(new InternalLinqProxyWrapper(proxy))
        {
            // Delegation
        }

        /// <summary>
        /// Entry point to all queries using the Provider pattern (LINQ-style).<br/>
        /// Constructor allocates query space and access hints to all entities
        /// </summary>
        /// <param name="proxy"></param>
        public SwisContext(LinqProxy proxy)
        {
            linqProxy = proxy;
            Provider = new SwisQueryProvider(proxy);
        }

        public BaseQueryProvider Provider { get; protected set; }

        /// <summary>
        /// Returns the Linq proxy the SWIS context is built on.
        /// </summary>
        public ILinqProxy Proxy => linqProxy;

        /// <summary>
        /// Errors pile up across append operations until ClearErrors is called, so one failure
        /// keeps HasErrors true for later queries.
        /// </summary>
        public bool HasErrors => Provider.AppendErrors.Count > 0;

        /// <summary>
        /// Return a list of errors generated during an append operation
        /// </summary>
        public IList<AppendError> Errors => Provider.AppendErrors;

        /// <summary>
        /// Clears the list of errors
        /// </summary>
        public void ClearErrors()
        {
            Provider.AppendErrors.Clear();
        }

        /// <summary>
        /// Returns WHERE clause for the specific entity being referred to.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        ///
        public IQuerySet<T> Entity<T>()
        {
            // The null second argument starts a fresh query rooted at the entity, with no
            // expression before it.
            return new QuerySet<T>(Provider, null);
        }

        public virtual void Dispose()
        {
            // The provider is disposed here; whether that reaches the proxy depends on the
            // provider.
            Provider.Dispose();
        }

        public IDictionary<Type, Func<IQueryable>> Queryables => Provider.Queryables;

        public DataTable Query(string command, IDictionary<string, object> parameters = null)
        {
            return linqProxy.Query(command, parameters);
        }
    }
}
