/*
 * Caches license facts read from the business layer service and answers licensing queries from
 * that cache: license validity, licensed node ids, licensed log source types and nodes flagged for
 * monitoring. Every query goes through the Data property, which blocks for the first load and
 * starts a background refresh once the cache lifetime from settings has passed. All loads go
 * through RunOnce, so at most one runs at a time and concurrent callers share its task. Subscriber
 * notifications trigger reloads, and the matching public event is raised after each reload
 * finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Threading;
using System.Threading.Tasks;
using Castle.Core;
using ValteMex.ApiProxyFactory;
using ValteMex.Logging;
using ValteMex.Orion.LogMgmt.BusinessLayerProxy;
using ValteMex.Orion.LogMgmt.Common.Settings;
using ValteMex.Orion.LogMgmt.Contract;
using ValteMex.Orion.LogMgmt.Contract.Models;
using ValteMex.Orion.LogMgmt.Contract.Models.Enums;
using ValteMex.Orion.LogMgmt.Contract.Utility;

namespace ValteMex.Orion.LogMgmt.Common.Licensing
{
    internal sealed class LicenseValidator
      : ILicenseValidator, IDisposable, IInitializable
    {
        private static readonly Log Log = new Log();
        /// <summary>
        /// Replaced as a whole by each successful load; stays null until the first load succeeds,
        /// which Data uses to decide whether it must block.
        /// </summary>
        private CachedLicenseInfo data;
        private readonly IDisposable subscriptions;
        private readonly ILogMgmtBusinessLayerProxyFactory proxyFactory;
        private readonly IDateTimeProvider dateTimeProvider;
        private readonly ILogServiceSettings settings;
        /// <summary>
        /// The load in progress, or null when none is running; volatile so the check RunOnce makes
        /// outside the lock sees the value last written under the lock.
        /// </summary>
        private volatile Task loadingTask;
        /// <summary>
        /// Starts at MinValue so IsCacheExpired stays true until the first successful load moves it
        /// forward.
        /// </summary>
        private DateTime dataExpiration = DateTime.MinValue;
        private readonly object sync = new object();
        /// <summary>
        /// Cancelled in Dispose to stop a running load and its retry loop.
        /// </summary>
        private readonly CancellationTokenSource loadingCancellationTokenSource = new CancellationTokenSource();

        public event EventHandler LicenseExpired;

        public event EventHandler LicenseReset;

        public event EventHandler NodeConfigurationChanged;

        /// <summary>
        /// When nothing has ever loaded, the caller waits for the load. When the data has only
        /// expired, a refresh starts in the background and the current, older data is returned at
        /// once. Example: with a five minute interval and a load at 10:00 UTC, a call at 10:06
        /// returns the 10:00 data and starts a reload.
        /// </summary>
        private CachedLicenseInfo Data
        {
            get
            {
                if (data == null)
                {
                    LoadDataAsync().Wait();
                }
                if (IsCacheExpired)
                {
                    LoadDataAsync();
                }
                return data;
            }
        }

        internal bool IsCacheExpired
        {
            get
            {
                return dateTimeProvider.GetUtcDateTime() > dataExpiration;
            }
        }
        /// <summary>
        /// When true, a failed read rethrows instead of retrying every 500 ms.
        /// </summary>
        internal bool ThrowExceptions { get; set; }

        /// <summary>
        /// Lets callers inside the assembly wait for the current load; null when no load is
        /// running.
        /// </summary>
        internal Task LoadingTask
        {
            get
            {
                return loadingTask;
            }
        }

        /// <summary>
        /// Uses the shared business layer proxy factory instance.
        /// </summary>
        public LicenseValidator(IDateTimeProvider dateTimeProvider, ILogServiceSettings settings, INodeStatusNotificationSubscriber subscriber)
            : this(LogMgmtBusinessLayerProxyFactory.Instance, dateTimeProvider, settings, subscriber)
        {
        }

        public LicenseValidator(ILogMgmtBusinessLayerProxyFactory proxyFactory, IDateTimeProvider dateTimeProvider, ILogServiceSettings settings, INodeStatusNotificationSubscriber subscriber)
        {
            this.proxyFactory = proxyFactory ?? throw new ArgumentNullException("proxyFactory");
            this.dateTimeProvider = dateTimeProvider ?? throw new ArgumentNullException("dateTimeProvider");
            this.settings = settings ?? throw new ArgumentNullException("settings");
            CompositeDisposable compositeDisposable = new CompositeDisposable();
            // All three subscriptions are collected so Dispose can end them together.
            compositeDisposable.Add(subscriber.NodeLicensingChanges.Subscribe<ValteMex.Orion.LogMgmt.Common.PubSub.NodeNotification.NodeEventArgs>(new Action<ValteMex.Orion.LogMgmt.Common.PubSub.NodeNotification.NodeEventArgs>(OnNodeLicensingChanged)));
            compositeDisposable.Add(subscriber.LicenseResets.Subscribe<System.EventArgs>(new Action<System.EventArgs>(OnLicenseReset)));
            compositeDisposable.Add(subscriber.LicenseExpirations.Subscribe<System.EventArgs>(new Action<System.EventArgs>(OnLicenseExpired)));
            subscriptions = (IDisposable)compositeDisposable;
        }

        /// <summary>
        /// Stops notifications first so no new load is triggered, then cancels any load that is
        /// running.
        /// </summary>
        public void Dispose()
        {
            subscriptions.Dispose();
            if (loadingCancellationTokenSource == null)
                return;
            loadingCancellationTokenSource.Cancel();
            loadingCancellationTokenSource.Dispose();
        }

        /// <summary>
        /// Starts the first load without waiting, so later queries are less likely to block in
        /// Data.
        /// </summary>
        public void Initialize()
        {
            LoadDataAsync();
        }

        private void OnNodeLicensingChanged(ValteMex.Orion.LogMgmt.Common.PubSub.NodeNotification.NodeEventArgs e)
        {
            // The event is raised only after the reload, so the IsNodeLicensed value it carries
            // reflects the refreshed data for that node.
            LoadDataAsync().ContinueWith(t => RequestNodeConfigurationChanged(e));
        }

        private void OnLicenseReset(System.EventArgs e)
        {
            // Waits for the reload before raising LicenseReset, so handlers that query this
            // validator see the new data.
            LoadData();
            EventHandler licenseReset = LicenseReset;
            if (licenseReset == null) return;
            licenseReset(this, EventArgs.Empty);
        }

        private void OnLicenseExpired(System.EventArgs e)
        {
            LoadData();
            EventHandler licenseExpired = LicenseExpired;
            if (licenseExpired == null) return;
            licenseExpired(this, EventArgs.Empty);
        }

        public void Refresh()
        {
            LoadData();
        }

        /// <summary>
        /// Blocks until a load finishes; if one is already running it waits on that one instead of
        /// starting another.
        /// </summary>
        private void LoadData()
        {
            LoadDataAsync().Wait();
        }

        internal Task LoadDataAsync()
        {
            return RunOnce(sync, new Action<CancellationToken>(ReadDataAndUpdateCache), loadingCancellationTokenSource.Token);
        }

        /// <summary>
        /// Double-checked: a running task is returned without locking, and the check is repeated
        /// under the lock before a new task starts. The returned task is the continuation that
        /// clears loadingTask. Waiters therefore resume once the action has ended, whether it
        /// succeeded or threw, unless the token was cancelled. The action's exception is not
        /// carried by the returned task.
        /// </summary>
        private Task RunOnce(object syncObject, Action<CancellationToken> runOnceAction, CancellationToken cancellationToken)
        {
            Task task = loadingTask;
            if (task != null)
                return task;
            lock (syncObject)
            {
                Task task1 = loadingTask;
                if (task1 != null)
                    return task1;
                // The continuation takes the same lock to clear loadingTask, so a new load can
                // start only after this one has ended.
                Task task2 = Task.Run(() => runOnceAction(cancellationToken), cancellationToken).ContinueWith(_ => { lock (syncObject) { loadingTask = null; } }, cancellationToken);
                task2.ConfigureAwait(false);
                loadingTask = task2;
                task = task2;
            }
            return task;
        }

        /// <summary>
        /// Retries until a read succeeds or cancellation is requested, waiting 500 ms between
        /// tries; the counter only feeds the log messages. The new data is stored before the
        /// expiration is moved forward. If the loop ends because of cancellation,
        /// ThrowIfCancellationRequested ends the task as cancelled.
        /// </summary>
        private void ReadDataAndUpdateCache(CancellationToken cancellationToken)
        {
            int num = 0;
            while (!cancellationToken.IsCancellationRequested)
            {
                try
                {
                    LicenseValidator.Log.Debug((object)string.Format("Loading license info from Business Layer (try #{0})", (object)num));
                    data = ReadDataFromBusinessLayer();
                    // Example: a read at 10:00 UTC with a five minute interval sets the expiration
                    // to 10:05 UTC.
                    DateTime settingsExpInterval = dateTimeProvider.GetUtcDateTime().Add(settings.LicenseValidatorExpirationInterval);
                    dataExpiration = settingsExpInterval;
                    if (LicenseValidator.Log.IsInfoEnabled)
                    {
                        // Monitored ids are logged in ascending order, so {7, 3} becomes "3,7"; a
                        // null or empty set is logged as none.
                        string str = data.NodesWithMonitoredFlag == null || !data.NodesWithMonitoredFlag.Any<int>() ? "none" : string.Join<int>(",", data.NodesWithMonitoredFlag.OrderBy<int, int>(item => item));
                        LicenseValidator.Log.Info((object)string.Format("License info loaded, number of licensed nodes: {0}, monitored node ids: {1}, expiration: {2}", (object)data.LicensedNodes.Count, (object)str, (object)dataExpiration.ToLongTimeString()));
                    }
                    return;
                }
                catch (Exception ex)
                {
                    LicenseValidator.Log.Warn((object)string.Format("Unable to load licensed nodes, retrying #{0}", (object)++num), ex);
                    if (ThrowExceptions)
                    {
                        throw;
                    }
                    Task.Delay(500, cancellationToken).Wait();
                }
            }
            cancellationToken.ThrowIfCancellationRequested();
        }

        /// <summary>
        /// Opens one proxy for all five calls and disposes it after building the snapshot. The node
        /// id lists are copied into hash sets for constant-time lookups.
        /// </summary>
        private CachedLicenseInfo ReadDataFromBusinessLayer()
        {
            using (IApiProxy<ILogMgmtBusinessLayerService> apiProxy = proxyFactory.Create())
            {
                return new CachedLicenseInfo()
                {
                    IsLicenseValid = apiProxy.Api.IsLicenseValid(),
                    IsFullLicense = apiProxy.Api.IsFullLicenseValid(),
                    LicensedNodes = new HashSet<int>((IEnumerable<int>)apiProxy.Api.GetLicensedNodes()),
                    LicensedLogSourceTypes = apiProxy.Api.GetLicensedLogSourceTypes(),
                    NodesWithMonitoredFlag = new HashSet<int>((IEnumerable<int>)apiProxy.Api.GetNodeIdsWithMonitoredFlag())
                };
            }
        }

        /// <summary>
        /// With null arguments only a debug message is written and no event is raised.
        /// </summary>
        private void RequestNodeConfigurationChanged(ValteMex.Orion.LogMgmt.Common.PubSub.NodeNotification.NodeEventArgs args)
        {
            EventHandler configurationChanged = NodeConfigurationChanged;
            if (args == null)
            {
                if (LicenseValidator.Log.IsDebugEnabled)
                    LicenseValidator.Log.Debug((object)"NodeEventArgs not provided. Node configuration not send.");
            }
            else
            {
                if (configurationChanged == null)
                    return;
                configurationChanged(this, new NodeStatusEventArgs(args.NodeId, IsNodeLicensed(args.NodeId)));
            }
        }

        public bool IsLicenseValid
        {
            get
            {
                return Data.IsLicenseValid;
            }
        }

        public bool IsFullLicenseValid
        {
            get
            {
                return Data.IsFullLicense;
            }
        }

        /// <summary>
        /// Like the other queries, this reads through Data, so the first call can block until a
        /// load succeeds.
        /// </summary>
        public bool IsLogSourceTypeLicensed(LogSourceType sourceType)
        {
            return Data.LicensedLogSourceTypes.Contains(sourceType);
        }

        public bool IsNodeLicensed(int incomingSourceNodeId)
        {
            return Data.LicensedNodes.Contains(incomingSourceNodeId);
        }

        /// <summary>
        /// Checks run in this order. A missing node id gives MissingNodeInfo and an unmanaged node
        /// gives NodeUnmanaged. A known message source (id above zero) is judged against the cached
        /// licensed nodes. An unknown one is Up only while the business layer reports at least one
        /// available license; for example, an available count of 0 gives NotLicensed. Failures in
        /// the last two steps are logged and yield Unknown; only a null message source throws.
        /// </summary>
        public NodeStatus GetPreliminaryNodeLicenseStatus(MessageSource messageSource, ValteMex.Orion.LogMgmt.Common.Models.Enums.MonitorStatus nodeMonitorStatus)
        {
            if (messageSource == null)
                throw new ArgumentNullException("messageSource");
            int? nodeId1 = messageSource.NodeId;
            if (!nodeId1.HasValue)
                return NodeStatus.MissingNodeInfo;
            if (nodeMonitorStatus == ValteMex.Orion.LogMgmt.Common.Models.Enums.MonitorStatus.Unmanaged)
                return NodeStatus.NodeUnmanaged;
            try
            {
                if (messageSource.MessageSourceId > 0)
                    return !IsNodeLicensed(nodeId1.Value) ? NodeStatus.NotLicensed : NodeStatus.Up;
                using (IApiProxy<ILogMgmtBusinessLayerService> apiProxy = proxyFactory.Create())
                {
                    LicenseValidator.Log.Debug((object)"Not licensed message source found, checking available license count");
                    return apiProxy.Api.GetAvailableLicenseCount() > 0 ? NodeStatus.Up : NodeStatus.NotLicensed;
                }
            }
            catch (Exception ex)
            {
                LicenseValidator.Log.Error((object)string.Format("Error during calculation of license status for LM node (NodeId={0}). Will use fallback to Unknown status", (object)nodeId1), ex);
                return NodeStatus.Unknown;
            }
        }

        public bool HasNodeMonitoredFlag(int nodeId)
        {
            return Data.NodesWithMonitoredFlag.Contains(nodeId);
        }

        /// <summary>
        /// The constructor starts every collection empty; ReadDataFromBusinessLayer then replaces
        /// each one with the service's values.
        /// </summary>
        private class CachedLicenseInfo
        {
            public CachedLicenseInfo()
            {
                LicensedNodes = new HashSet<int>();
                NodesWithMonitoredFlag = new HashSet<int>();
                LicensedLogSourceTypes = new LogSourceType[0];
            }

            public bool IsLicenseValid { get; set; }

            public HashSet<int> LicensedNodes { get; set; }

            public LogSourceType[] LicensedLogSourceTypes { get; set; }

            public HashSet<int> NodesWithMonitoredFlag { get; set; }

            public bool IsFullLicense { get; set; }
        }
    }
}
