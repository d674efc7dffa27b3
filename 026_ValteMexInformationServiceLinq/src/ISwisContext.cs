/*
 * Declares a disposable context that exposes a proxy, a typed query set for each entity type, raw
 * command queries returning a DataTable, and a map of queryable factories keyed by type.
 */
using ValteMex.InformationService.Linq.Core;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;

namespace ValteMex.InformationService.Linq
{
    public interface ISwisContext : IDisposable
    {
        ILinqProxy Proxy { get; }
        IQuerySet<T> Entity<T>();
        DataTable Query(string command, IDictionary<string, object> parameters = null);
        IDictionary<Type, Func<IQueryable>> Queryables { get; }
    }
}
