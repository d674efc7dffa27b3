/*
 * Carries per-query state: schema, provider catalog, limitation provider, identity, access
 * resolver, endpoint name, parameters and a case-insensitive item bag, and tracks the context
 * bound to the current thread. Public constructors chain to one internal constructor that
 * validates arguments, copies parameters, gives each context a new execution id and seeds a start
 * time and an error bag into Items; the copy constructor then overlays the parent's items and
 * limitation ids and hooks onto the parent's cancellation. Cancellation uses a lazily created
 * token source guarded by a lock on the operation token, which contexts of one operation share.
 * ReleaseContext raises OnDispose, turns off advanced logging and disposes that source.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using ValteMex.Data.Entity.SchemaModel;
using ValteMex.Data.Query.Expressions;
using ValteMex.Logging;

namespace ValteMex.Data.Query
{
    public sealed class QueryExecutionContext : IQueryExecutionContextInternal, IQueryExecutionContext, IQueryExecutionContextCancel, IQueryExecutionContextDisposable
    {
        /// <summary>
        /// Each thread has its own slot, starting as null, so a context made current on one thread
        /// is not seen on any other.
        /// </summary>
        [ThreadStatic]
        private static IQueryExecutionContext current;

        private static readonly Log Log = new Log();

        public event EventHandler OnDispose;

        private readonly ISchema schema;
        private readonly System.Security.Principal.IIdentity primaryIdentity;

        private readonly IDataProviderCatalog dataProviderCatalog;
        private readonly ILimitationProvider limitationProvider;
        private readonly IAccessControlResolver accessControlResolver;

        private readonly string endpointName;
        private readonly List<int> limitationIds;

        private const string ItemsKeyStartTime = "StartTime";
        private const string ItemsKeyErrorMessages = "Errors";
        private const string ItemsKeyNoLock = "NOLOCK";
        private const string ItemsKeyAllFeatures = "ALLFEATURES";
        private const string ItemsKeyLocalTimeZone = "LocalTimeZone";

        private readonly IDictionary<string, object> parameters;
        private bool advancedLoggingEnabled = false;

        public QueryExecutionContext(ISchema schema, IDataProviderCatalog dataProviderCatalog,
            ILimitationProvider limitationProvider, System.Security.Principal.IIdentity primaryIdentity, string endpointName)
            : this(schema, dataProviderCatalog, limitationProvider, primaryIdentity, endpointName, null)
        {
        }

        public QueryExecutionContext(ISchema schema, IDataProviderCatalog dataProviderCatalog,
            ILimitationProvider limitationProvider, System.Security.Principal.IIdentity primaryIdentity, string endpointName,
            IDictionary<string, object> parameters)
            : this(schema, dataProviderCatalog, limitationProvider, primaryIdentity,
            AccessControlFactory.CreateDefault(), endpointName, parameters)
        {
        }

        public QueryExecutionContext(ISchema schema, IDataProviderCatalog dataProviderCatalog,
            ILimitationProvider limitationProvider, System.Security.Principal.IIdentity primaryIdentity,
            IAccessControlResolver accessControlResolver, string endpointName)
            : this(schema, dataProviderCatalog, limitationProvider, primaryIdentity, accessControlResolver, endpointName, null)
        {
        }

        /// <summary>
        /// Starts a new operation: a fresh lock token and a fresh operation id.
        /// </summary>
        public QueryExecutionContext(ISchema schema, IDataProviderCatalog dataProviderCatalog,
            ILimitationProvider limitationProvider, System.Security.Principal.IIdentity primaryIdentity,
            IAccessControlResolver accessControlResolver, string endpointName, IDictionary<string, object> parameters)
            : this(new object(), Guid.NewGuid(), schema, dataProviderCatalog, limitationProvider, primaryIdentity, accessControlResolver, endpointName, parameters)
        {
        }

        internal QueryExecutionContext(
            object token,
            Guid operationContextGuid,
            ISchema schema, IDataProviderCatalog dataProviderCatalog,
            ILimitationProvider limitationProvider, System.Security.Principal.IIdentity primaryIdentity,
            IAccessControlResolver accessControlResolver, string endpointName, IDictionary<string, object> parameters)
        {
            // Every dependency except parameters is required; null parameters become an empty
            // dictionary below.
            if (schema == null) { throw new ArgumentNullException("schema"); }
            if (dataProviderCatalog == null) { throw new ArgumentNullException("dataProviderCatalog"); }
            if (limitationProvider == null) { throw new ArgumentNullException("limitationProvider"); }
            if (primaryIdentity == null) { throw new ArgumentNullException("primaryIdentity"); }
            if (accessControlResolver == null) { throw new ArgumentNullException("accessControlResolver"); }
            if (endpointName == null) { throw new ArgumentNullException("endpointName"); }

            this.schema = schema;
            // Copied, so later edits to the caller's dictionary and to this context's Parameters
            // do not reach each other.
            this.parameters = parameters != null ?
              new Dictionary<string, object>(parameters) : new Dictionary<string, object>();
            this.dataProviderCatalog = dataProviderCatalog;
            this.limitationProvider = limitationProvider;
            this.primaryIdentity = primaryIdentity;
            this.accessControlResolver = accessControlResolver;
            this.endpointName = endpointName;
            this.limitationIds = new List<int>();
            // The execution id is new for every context even when the operation id is inherited,
            // so contexts of one operation share OperationContextId but differ here.
            this.ExecutionContextId = Guid.NewGuid();
            this.OperationContextId = operationContextGuid;
            // Add throws on an existing key, which cannot happen on the fresh bag; the copy
            // constructor later overwrites both entries with the parent's values.
            this.Items.Add(ItemsKeyStartTime, DateTime.UtcNow);
            this.Items.Add(ItemsKeyErrorMessages, new ConcurrentBag<ErrorMessage>());
            // Only internal callers can pass a null token, and they get a private lock object
            // instead.
            this.OperationToken = token ?? new object();
        }

        internal QueryExecutionContext(
            IQueryExecutionContext context)
            : this(
                context.OperationToken, context.OperationContextId,
                context.Schema, context.DataProviderCatalog,
                context.LimitationProvider, context.PrimaryIdentity,
                context.AccessControlResolver, context.EndpointName, context.Parameters)
        {
            // Replaces the empty list from the chained constructor with a copy, so the child can
            // add limitation ids without changing the parent's list.
            this.limitationIds = new List<int>(context.LimitationIDs);
            // Overwrites the StartTime and Errors entries seeded above, so the child reports the
            // parent's start time and adds to the same error bag object; parent keys that differ
            // only by case collapse into one, with the last one copied winning.
            foreach (var item in context.Items)
            {
                this.items[item.Key] = item.Value;
            }

            // Cancelling the parent now cancels this child too; reading the parent's token creates
            // the parent's source if it did not exist yet.
            context.RegisterCancelCallback(this.Cancel);
        }

        public IDictionary<string, object> Parameters { get { return parameters; } }

        public static IQueryExecutionContext Current
        {
            get { return current; }
            set { current = value; }
        }

        public static void ReleaseCurrent()
        {
            ReleaseAndReplaceCurrent(null);
        }

        /// <summary>
        /// Passing the object that is already current returns early, so a context is never released
        /// while it stays current. Otherwise the outgoing context is released, if it implements the
        /// internal interface, before the slot is reassigned; passing null just clears it.
        /// </summary>
        public static void ReleaseAndReplaceCurrent(IQueryExecutionContext replaceWith)
        {
            if (object.ReferenceEquals(Current, replaceWith)) { return; }

            var internalContext = Current as IQueryExecutionContextInternal;
            if (internalContext != null) { internalContext.ReleaseContext(); }

            Current = replaceWith;
        }

        /// <summary>
        /// True whenever advanced logging is on globally; otherwise only the current thread's
        /// context can turn it on, and a thread with no current context reports false.
        /// </summary>
        public static bool IsAdvancedLoggingEnabled
        {
            get
            {
                if (AdvancedLogging.IsEnabledGlobaly)
                {
                    return true;
                }

                var internalContext = Current as IQueryExecutionContextInternal;
                return internalContext != null && internalContext.EnableAdvancedLogging;
            }
        }

        public ISchema Schema { get { return schema; } }

        public System.Security.Principal.IIdentity PrimaryIdentity { get { return primaryIdentity; } }

        public IDataProviderCatalog DataProviderCatalog { get { return dataProviderCatalog; } }

        public ILimitationProvider LimitationProvider { get{ return limitationProvider; } }

        public IAccessControlResolver AccessControlResolver { get { return accessControlResolver; } }

        public IList<int> LimitationIDs { get { return limitationIds; } }

        public string EndpointName { get { return endpointName; } }

        /// <summary>
        /// Keys ignore case, so "NOLOCK" and "nolock" address the same entry, and the bag may be
        /// read and written from several threads.
        /// </summary>
        private readonly ConcurrentDictionary<string, object> items = new ConcurrentDictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        public IDictionary<string, object> Items
        {
            get { return items; }
        }

        public bool NoLock
        {
            get
            {
                object noLock;
                // A missing key reads as false; a present value must be a boxed bool or the cast
                // throws. AllFeatures below follows the same rule.
                return this.items.TryGetValue(ItemsKeyNoLock, out noLock) && (bool)noLock;
            }

            set
            {
                this.items[ItemsKeyNoLock] = value;
            }
        }

        public bool AllFeatures
        {
            get
            {
                object allFeatures;
                return this.items.TryGetValue(ItemsKeyAllFeatures, out allFeatures) && (bool)allFeatures;
            }

            set
            {
                this.items[ItemsKeyAllFeatures] = value;
            }
        }

        public AggregationGroupState AggregationGroupState { get; set; }

        /// <summary>
        /// Shared by every context built for the same operation, unlike ExecutionContextId.
        /// </summary>
        public Guid OperationContextId { get; }

        public Guid ExecutionContextId { get; }
        public object OperationToken { get; }

        public void ReleaseContext()
        {
            // A throwing handler stops the handlers after it, but the exception is only logged, so
            // logging is still switched off and the token source still disposed.
            try
            {
                this.OnDispose?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                Log.Warn("OnDispose context failed.", ex);
            }

            // Goes through the setter, so AdvancedLogging.DisableLogging is called only if this
            // context had turned logging on.
            this.EnableAdvancedLogging = false;
            this.DisposeCancelationToken();
        }

        public bool EnableAdvancedLogging
        {
            get { return this.advancedLoggingEnabled; }
            set
            {
                // Only real changes call EnableLogging or DisableLogging, so setting true twice
                // enables once and the global calls stay paired with this context's own state.
                if (this.advancedLoggingEnabled == value)
                {
                    return;
                }

                if (value)
                {
                    AdvancedLogging.EnableLogging();
                }
                else
                {
                    AdvancedLogging.DisableLogging();
                }

                this.advancedLoggingEnabled = value;
            }
        }

        /// <summary>
        /// Created on first read of CancelToken; Cancel and disposal do nothing while it has not
        /// been created.
        /// </summary>
        private Lazy<CancellationTokenSource> cancel = new Lazy<CancellationTokenSource>();
        private bool tokenDisposed = false;

        private void DisposeCancelationToken()
        {
            if (!this.cancel.IsValueCreated)
            {
                return;
            }

            // The flag is set under the same lock Cancel uses, so a concurrent Cancel either
            // finishes first or sees the flag and returns; the lock is the operation token, shared
            // with the other contexts of the operation.
            lock (this.OperationToken)
            {
                tokenDisposed = true;
            }

            this.cancel.Value.Dispose();
        }

        public void Cancel()
        {
            // A source that was never created means no one read the token, so there is nothing to
            // signal.
            if (!this.cancel.IsValueCreated)
            {
                return;
            }

            // Checks the flag and cancels under the same lock as disposal, to avoid cancelling a
            // source that has already been disposed.
            lock (this.OperationToken)
            {
                if (this.tokenDisposed)
                {
                    return;
                }

                this.cancel.Value.Cancel();
            }
        }

        /// <summary>
        /// Reading this creates the source on first use, which is what lets later Cancel calls take
        /// effect; after ReleaseContext has disposed the source, reading it throws
        /// ObjectDisposedException.
        /// </summary>
        public CancellationToken CancelToken => this.cancel.Value.Token;

        /// <summary>
        /// Gets a value indicating whether <see cref="LocalTimeZone"/> was set explicitly.
        /// </summary>
        public bool IsLocalTimeZoneExplicit => this.items.TryGetValue(ItemsKeyLocalTimeZone, out var value) && value != null;

        /// <summary>
        /// Gets or sets the local time-zone applicable for the current connection, operation, or thread  - from the client's perspective.
        /// <para>
        /// If a client doesn't explicitly specify a local time-zone for a connection, operation or thread this value defaults to the server's local time-zone.
        /// </para>
        /// </summary>
        public TimeZoneInfo LocalTimeZone
        {
            get => this.items.TryGetValue(ItemsKeyLocalTimeZone, out var value) && value != null ? (TimeZoneInfo)value : TimeZoneInfo.Local;
            // A stored null counts as unset, so assigning null falls back to TimeZoneInfo.Local
            // and makes IsLocalTimeZoneExplicit false.
            set => this.items[ItemsKeyLocalTimeZone] = value;
        }
    }
}
