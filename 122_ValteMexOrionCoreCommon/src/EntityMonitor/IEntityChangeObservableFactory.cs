/*
 * Builds an observable that emits read-only lists of entity change events, projected by
 * resultSelector. The filter and refresh interval are optional and default to null. Both lambdas
 * arrive as expression trees, which an implementation can inspect or translate.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace ValteMex.Orion.Core.Common.EntityMonitor;

public interface IEntityChangeObservableFactory<TEntity>
{
    IObservable<IReadOnlyList<EntityChangeEvent<TResult>>> CreateObservable<TResult>(
        Expression<Func<TEntity, TResult>> resultSelector,
        Expression<Func<TEntity, bool>> entityFilter = null,
        TimeSpan? refreshInterval = null);
}
