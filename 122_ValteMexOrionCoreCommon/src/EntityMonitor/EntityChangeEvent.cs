using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Threading;
using ValteMex.InformationService.Linq;
using ValteMex.InformationService.Linq.Plugins;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.Extensions;
using ValteMex.Orion.Core.Common.InformationService;
using ValteMex.Orion.Core.Common.Swis;
using ValteMex.Orion.PubSub;

namespace ValteMex.Orion.Core.Common.EntityMonitor
{
    /// <summary>Represents a notification about entity change in SWIS.</summary>
    /// <typeparam name="TResult">The expected type of entity produced by observable.</typeparam>
    public class EntityChangeEvent<TResult> : IEquatable<EntityChangeEvent<TResult>>
    {
        public EntityChangeEvent(EntityChangeKind kind, TResult entity)
        {
            // Null entities are rejected so that equality and hashing in change detection never
            // see a null Entity.
            if (entity == null) throw new ArgumentNullException(nameof(entity));
            this.Kind = kind;
            this.Entity = entity;
        }

        public EntityChangeKind Kind { get; }
        public TResult Entity { get; }

        public override string ToString()
        {
            return string.Format("{{ {0} = {1}, {2} = {3} }}", nameof (Kind), Kind, nameof (Entity), Entity);
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as EntityChangeEvent<TResult>);
        }

        public bool Equals(EntityChangeEvent<TResult> other)
        {
            return other != null && this.Kind == other.Kind && EqualityComparer<TResult>.Default.Equals(this.Entity, other.Entity);
        }

        public override int GetHashCode()
        {
            return (unchecked(1205210581 * -1521134295) + this.Kind.GetHashCode()) * -1521134295 + EqualityComparer<TResult>.Default.GetHashCode(this.Entity);
        }
    }

    /// <summary>
    /// It returns an observable that monitors the change in SWIS entities. <br />
    /// It takes into account changes made with API and event history is not needed. <br />
    /// </summary> <br/>
    /// <typeparam name="TEntity">Type of entity that monitored.</typeparam>
    /// <typeparam name="TResult">Type of an item that is stored in <see cref="EntityChangeEvent{TResult}.Entity"/>.</typeparam>
    /// <remarks>
    /// Uses <see cref="ISubscriptionManager"/> to inform about possible changes and <see cref="ISwisContextFactory"/> to perform required SWIS query. 
    /// <br /> <br />
    /// <para>
    /// Monitor logs information using debug level including the full query executed.
    /// </para>
    /// <br />
    /// When the notification about the change is accepted following data refresh is executed using provided <see cref="ISwisContextFactory.Create()"/> method. <br />
    /// </remarks>
    internal class EntityChangeObservable<TEntity, TResult> where TEntity : ISwisEntity
    {
        private static readonly Log log = new Log();

        private readonly ISubscriptionManager subscriptionManager;
        private readonly ISwisContextFactory swisFactory;
        private readonly Expression<Func<TEntity, TResult>> resultSelector;
        private readonly Expression<Func<TEntity, bool>> entityFilter;
        private readonly TimeSpan refreshInterval;

        private readonly string subscriptionQuery;

        public EntityChangeObservable(
            ISubscriptionManager subscriptionManager,
            ISwisContextFactory swisFactory,
            Expression<Func<TEntity, TResult>> resultSelector,
            Expression<Func<TEntity, bool>> entityFilter,
            TimeSpan refreshInterval)
        {
            this.subscriptionManager = subscriptionManager;
            this.entityFilter = entityFilter;
            this.resultSelector = resultSelector;
            this.swisFactory = swisFactory;
            this.refreshInterval = refreshInterval;
            // Built in the constructor so that an entity type without EntityAttribute fails at
            // construction rather than at first subscription.
            this.subscriptionQuery = this.GetSubscriptionQuery();
        }

        public IObservable<IReadOnlyList<EntityChangeEvent<TResult>>> CreateChangesObservable()
        {
            var observable = this.GetTriggerObservable()
                .Do(reason => 
                {
                    if (log.IsDebugEnabled)
                    {
                        log.Debug($"Monitor {this} triggered refresh because '{reason}'");
                    }
                })
                .SelectMany(reason => this.GetCurrentData())
                .StartWith(new List<TResult>())
                .SelectWithPrevious(this.GetChangeEvents)
                .Where(c => c.Count > 0)
                .Do(c =>
                {
                    if (log.IsDebugEnabled)
                    {
                        log.Debug($"Monitor {this} detected changes:\n{string.Join("\n", c)}");
                    }
                });
            log.Info($"Monitor {this} created.");
            return observable;
        }

        private string GetSubscriptionQuery()
        {
            var entityAttribute = (EntityAttribute) Attribute.GetCustomAttribute(typeof(TEntity), typeof(EntityAttribute));
            if (entityAttribute == null)
            {
                throw new ArgumentException($"{nameof(TEntity)} does not have required attribute {nameof(EntityAttribute)} with entity name.", nameof(TEntity));
            }

            return $"SUBSCRIBE CHANGES TO {entityAttribute.EntityName}";
        }

        private enum TriggerReason
        {
            Scheduled,
            PubSub
        }

        /// <summary>
        /// Creates a trigger for data refresh. <br />
        /// It might be either new PubSub notification or simply a new scheduled re-fresh, based on subscription query and repeat interval
        /// </summary>
        /// <returns>Observable that generates a tick when a new data refresh should occur.</returns>
        private IObservable<TriggerReason> GetTriggerObservable()
        {
            var scheduler = TaskPoolScheduler.Default;

            // The zero due time makes the first refresh run at once on subscription, and later
            // ones follow every refreshInterval.
            var refreshTrigger = Observable.Timer(TimeSpan.Zero, this.refreshInterval)
                .Select(x => TriggerReason.Scheduled);

            // subscribe to PubSub
            // every 10 ms just take one of notifications
            var pubsubTrigger = this.subscriptionManager
                .AsBulkObservable(this.subscriptionQuery)
                .ObserveOn(scheduler)
                .Sample(TimeSpan.FromMilliseconds(10))
                .Publish()
                .RefCount()
                .Select(x => TriggerReason.PubSub);

            return refreshTrigger.Merge(pubsubTrigger); //data refresh when either type of trigger occurs
        }

        /// <summary>Executes data refresh SWIS query returning list of retrieved entity</summary>
        /// <returns>List of TResults represeting retrieved entities.</returns>
        private IEnumerable<IReadOnlyList<TResult>> GetCurrentData()
        {
            try
            {
                using (var swis = this.swisFactory.Create())
                {
                    // A null filter queries every entity of the type.
                    var query = this.entityFilter == null
                        ? swis.Entity<TEntity>().Select(this.resultSelector)
                        : swis.Entity<TEntity>().Where(this.entityFilter).Select(this.resultSelector);

                    if (log.IsDebugEnabled)
                    {
                        log.Debug($"Data refresh executed \n{query}");
                    }
                    // The query is materialized inside the using block because it cannot run after
                    // the context is disposed.
                    var resultList = query.ToList();
                    return new List<IReadOnlyList<TResult>> { resultList };
                }
            }
            catch (Exception e)
            {
                // log exception but do not rethrow, swallow it to keep the trigger observable functional
                log.Warn($"Data refresh failed on monitor {this}", e);
            }

            // An empty sequence, not an empty list, so that a failure adds no snapshot to the
            // comparison.
            return Enumerable.Empty<IReadOnlyList<TResult>>();
        }

        private IReadOnlyList<EntityChangeEvent<TResult>> GetChangeEvents(IReadOnlyList<TResult> oldData, IReadOnlyList<TResult> newData)
        {
            List<EntityChangeEvent<TResult>> notificationsList = new List<EntityChangeEvent<TResult>>();

            // Except relies on the default equality of TResult and yields distinct items, so
            // duplicates in a snapshot collapse into one. An entity whose selected values change
            // shows up as a Delete of the old value plus a Create of the new one.
            var deletedEvents = oldData.Except(newData).Select(d => new EntityChangeEvent<TResult>(EntityChangeKind.Delete, d));
            var createdEvents = newData.Except(oldData).Select(d => new EntityChangeEvent<TResult>(EntityChangeKind.Create, d));

            // Deletes are always listed before creates within one batch.
            notificationsList.AddRange(deletedEvents);
            notificationsList.AddRange(createdEvents);

            return notificationsList;
        }

        public override string ToString()
        {
            return "{\n" +
                   $"  {nameof(TEntity)} = {typeof(TEntity)}\n" +
                   $"  {nameof(this.resultSelector)} = {this.resultSelector}\n" +
                   $"  {nameof(this.entityFilter)} = {this.entityFilter}\n" +
                   $"  {nameof(this.refreshInterval)} = {this.refreshInterval}\n" +
                   $"  {nameof(this.subscriptionQuery)} = {this.subscriptionQuery}\n" +
                   " }";
        }
    }
}
