using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Newtonsoft.Json;
using ValteMex.JobEngine;
using ValteMex.JobEngine.Streaming;
using ValteMex.JobEngine.Security;
using System.Runtime.Serialization;
using ValteMex.Logging;
using ValteMex.Orion.Core.SharedCredentials;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Orion.Common;
using System.Threading;
using ValteMex.Orion.Collector.Plugins.Enums;
using Credential = ValteMex.Orion.Core.SharedCredentials.Credential;

namespace ValteMex.Orion.Collector.Plugins.Pollers
{
    /// <summary>
    /// Base class for all pollers job, see <see cref="PollersJobAsync"/> where user can set the pollers to execute concurrently.
    /// </summary>
    public abstract class PollersJob : IJob2, IObserver<PollerResultAsync>, IAsyncResult
    {
        private static readonly Log _log = new Log();

        private IJobDescriptionService _jobDescriptionService;

        /// <summary>
        /// Guarded by activeExecutorSync because Cancel runs on another thread while pollers
        /// advance.
        /// </summary>
        private PollersExecutionPlan.ExecutionRecord activeExecutor;

        private IDisposable activeSubscriber;

        private IEnumerator<PollersExecutionPlan.ExecutionRecord> executionStack;

        private PollerStateService stateService;

        private bool asyncExecution;

        private object activeExecutorSync = new object();

        private object stateServiceSync = new object();

        /// <summary>
        /// Sync Execute waits on this monitor until ExecutionFinished pulses it.
        /// </summary>
        private readonly object finishedMonitor = new object();
        /// <summary>
        /// Created only when AsyncWaitHandle is first read, so sync runs never allocate the event.
        /// </summary>
        private readonly Lazy<WaitHandle> waitAsync = new Lazy<WaitHandle>(() => new ManualResetEvent(false));

        public PollersJob()
        {
            Result = new PollersJobResult();
        }

#region Protected members
        /// <summary>
        /// Job implementation must load required assemblies by overriding this method
        /// </summary>
        protected abstract void LoadRequiredAssemblies();
#endregion

#region Internal members
        public PollersJobDescription Description { get; internal set; }
        public PollersJobCredentials Credential { get; internal set; }

        public PollersJobResult Result { get; set; }

        public bool Canceled { get; set; }

        public bool LocalMode { get; private set; }

        internal IJobExecutionHost Host { get; set; }

        /// <summary>
        ///  Collector execution plan result serialization method, override it for json serialization by overriding with SerializationMethod.Json
        /// </summary>
        protected virtual SerializationMethod SerializationMethod
        {
            get
            {
                return SerializationMethod.Xml;
            }
        }

        private void SetResultToCanceled(PollerConfiguration config)
        {
            _log.WarnFormat("Marking poller [{0}] as canceled", config.Assignment);
            Result.Results.Add(new PollerResultWrapper
            {
                PollerAssignment = config.Assignment,
                Outcome = ResultState.Canceled,
            });
        }
        /// <summary>
        /// Once Canceled is set, every remaining record gets a Canceled outcome per configuration
        /// instead of being polled.
        /// </summary>
        private bool HandleCancelation(PollersExecutionPlan.ExecutionRecord pollerRecords)
        {
            if (this.Canceled)
            {
                foreach (var config in pollerRecords.PollerConfigs)
                {
                    this.SetResultToCanceled(config);
                }
                return true;
            }
            return false;
        }

        private void SetActivePoller(PollersExecutionPlan.ExecutionRecord poller)
        {
            lock (this.activeExecutorSync)
            {
                this.activeExecutor = poller;
                // Subscribes the job to the executor so OnNext, OnError and OnCompleted route
                // results into this job.
                this.activeSubscriber = this.activeExecutor.Poller.Subscribe(this);
            }
        }

        private void DiscardActivePoller()
        {
            // The using block only disposes the previous subscription; a null subscriber on the
            // first call is allowed by using.
            using (this.activeSubscriber)
            {
                // dispose poller subscriber
            }
            lock (this.activeExecutorSync)
            {
                this.activeExecutor = null;
            }
        }

        private void AddPollerResult(PollerResultBase result, PollerConfiguration config)
        {
            if (_log.IsDebugEnabled)
            {
                _log.DebugFormat("Poller finished, Configuration- {0}, Result- {1}",
                    config.Assignment, (result != null ? result.ToString() : "null"));
                if (result != null && result.Error != null)
                {
                    _log.WarnFormat("Poller failed - {0}", result.Error);
                }
            }
            var resultWrapper = new PollerResultWrapper
            {
                PollerAssignment = config.Assignment,
                PollerResult = result,
                ResultType = activeExecutor.Poller.Description.ResultType,
                Outcome = ResultState.Ok,
            };
            Result.Results.Add(resultWrapper);
        }

        internal void ExecuteInternal()
        {
            var pollers = PollersExecutionPlan.Build(Description.Pollers);
            this.executionStack = pollers.GetEnumerator();
            // Runs synchronously until the plan ends or an async poller starts; the remainder
            // continues from OnCompleted or OnError callbacks.
            StartNext();
        }
#endregion

#region Public members
        public IJobDescriptionService JobDescriptionService
        {
            get
            {
                return this._jobDescriptionService;
            }

            set
            {
                if (value == null)
                {
                    var exception = new InvalidOperationException("Unable to retrieve JobDescriptionService!");
                    throw exception;
                }

                this._jobDescriptionService = value;
            }
        }

        public void Execute(IJobExecutionHost host)
        {
            asyncExecution = false;

            // The lock is taken before execution starts so a pulse from an immediately finishing
            // run cannot happen before Wait.
            lock ( finishedMonitor)
            {
                PrepareExecution(host);

                ExecuteInternal();

                // Wait releases the monitor, letting ExecutionFinished on another thread enter and
                // pulse it.
                if ( !this.IsCompleted)
                {
                    System.Threading.Monitor.Wait( finishedMonitor);
                }
            }

            FinalizeCompletion();
        }

        protected void FinalizeCompletion()
        {
        }

        internal void ComposeResult()
        {
            IJobResultStorage resultStorage = null;
            try
            {
                resultStorage = Host.GetHostService<IJobResultStorage>();
            }
            catch (ArgumentException ex)
            {
                throw new InvalidOperationException("Unable to retrieve JobResultStorage!", ex);
            }

            // For Json the early return still disposes the stream through the using block.
            using (var resultStream = resultStorage.CreateStream("Collector.Job.Stream.Default"))
            {
                if (SerializationMethod == SerializationMethod.Json)
                {
                    Result.ToJson(resultStream);
                    return;
                }
                Result.ToXmlString(resultStream);
            }
        }

        protected void PrepareExecution(IJobExecutionHost host)
        {
            if (host == null)
            {
                throw new ArgumentNullException("host");
            }
            Host = host;
            #region Orion specific
            // required to invoke in order assembly to be loaded and resolved
            LoadRequiredAssemblies();

            // check for local mode
            IJobExecutionInfoService execInfo = host.GetHostService<IJobExecutionInfoService>();
            LocalMode = execInfo != null && execInfo.ExecutionMode == JobExecutionMode.Agent;

            #endregion

            this.JobDescriptionService = host.GetHostService<IJobDescriptionService>();
            if (this.JobDescriptionService.JobDescription != null)
            {
                // Check serialized format, since xml can be parsed on json by json serializer without error reporting
                if (SerializationMethod == SerializationMethod.Json)
                {
                    try
                    {
                        Description = PollersJobDescription.FromJsonString(JobDescriptionService.JobDescription.JobDetailConfiguration);
                    }
                    catch (JsonReaderException)
                    {
                        _log.WarnFormat("Job '{0}' does not seem to use Json format for JobDetailConfiguration encoding", JobDescriptionService.JobDescription.TypeName);
                    }
                }
                // Reached with null Description for Xml jobs and for Json jobs whose text failed
                // to parse.
                if (Description==null)
                    Description = PollersJobDescription.FromXmlString(this.JobDescriptionService.JobDescription.JobDetailConfiguration);

                var globalSettings = this.Description.GlobalSettings;
                if (globalSettings != null)
                {
                    globalSettings.LocalMode = LocalMode;
                }
            }

            // Runs even when JobDescription is null, which would throw here.
            if (this.JobDescriptionService.JobDescription.Credential != ValteMex.JobEngine.Credential.Empty)
            {
                Credential = PollersJobCredentials.FromXmlString(this.JobDescriptionService.JobDescription.Credential.Data.OuterXml);
            }
        }

        public void Cancel()
        {
            // Set before locking so a poller starting later sees it in HandleCancelation even if
            // none is active now.
            Canceled = true;
            lock (this.activeExecutorSync)
            {
                if (this.activeExecutor != null)
                {
                    // Only the running poller is told to cancel; the rest are marked canceled when
                    // StartNext reaches them.
                    this.activeExecutor.Poller.Cancel();
                }
            }
        }

        public void Execute(IJobResultStorage output)
        {
            throw new NotImplementedException();
        }
#endregion

#region PollerState support
        internal PollerStateService StateService
        {
            get
            {
                // State service is created lazily on first use, so jobs whose pollers never touch
                // state skip its initialization and finalization.
                lock (this.stateServiceSync)
                {
                    if (this.stateService == null)
                    {
                        this.stateService = new PollerStateService();
                        this.stateService.Initialize(Host.GetHostService<IJobStateService>());
                    }
                }
                return this.stateService;
            }
        }        
#endregion

#region Private methods
        private void ExecutionFinished()
        {
            // Saved state is flushed before the result is composed and before completion is
            // signaled.
            if (this.stateService != null)
            {
                this.stateService.Finalize(Host.GetHostService<IJobStateService>());
            }

            ComposeResult();

            // job is finished
            this.IsCompleted = true;

            // invoke callback
            if (this.AsyncCallback != null)
            {
                // pass this object as a result of async operation (IAsyncResult)
                this.AsyncCallback(this);
            }

            // signal end for sync execution
            if (!this.asyncExecution)
            {
                // Sync mode pulses the waiting Execute; this thread may already hold the monitor
                // when finishing synchronously, which is permitted because Monitor is reentrant.
                lock (this.finishedMonitor)
                {
                    System.Threading.Monitor.Pulse(this.finishedMonitor);
                }
            }

            // signal waitAsync for AsyncWaitHangle if created
            Thread.MemoryBarrier();
            if (this.waitAsync.IsValueCreated)
            {
                ((ManualResetEvent)this.waitAsync.Value).Set();
            }
        }

        private void StartNext()
        {
            // Sync pollers loop here; an async poller breaks out and resumes via OnCompleted or
            // OnError, keeping one poller active at a time.
            while (true)
            {
                this.DiscardActivePoller();

                if (!this.executionStack.MoveNext())
                {
                    // execution plan is complete
                    this.ExecutionFinished();
                    return;
                }

                this.SetActivePoller(this.executionStack.Current);

                if (HandleCancelation(activeExecutor))
                {
                    // move to the next poller
                    continue;
                }

                if (_log.IsDebugEnabled)
                {
                    _log.DebugFormat("Poller starting: Configuration- {0}", this.activeExecutor.PollerConfigs.First().Assignment);
                }
                try
                {
                    if (this.activeExecutor.Poller.PollerInit != null)
                    {
                        this.activeExecutor.Poller.PollerInit.Initialize(
                            new PollerServiceProvider(this, this.activeExecutor)
                            );
                    }

                    // Node settings and credentials come from the first configuration, so all
                    // configurations in a grouped record are assumed to share them.
                    int firstSettingID = activeExecutor.PollerConfigs.First().SettingID;

                    var nodeSettings = this.Description.Settings[firstSettingID];
                    // Credential is only assigned when the job has a non-empty credential, so the
                    // lookup yields null when there is none.
                    Credential credentials = null;
                    if (this.Credential != null)
                    {
                        this.Credential.Credentials.TryGetValue(firstSettingID, out credentials);
                    }
                    var pollerSettings = activeExecutor.PollerConfigs.Select(n => n.Settings);
                    if (activeExecutor.Poller.IsAsync)
                    {
                        activeExecutor.Poller.DoPollAsync(Description.GlobalSettings, nodeSettings, pollerSettings, credentials);
                        break;
                    }
                    else
                    {
                        activeExecutor.Poller.DoPoll(Description.GlobalSettings, nodeSettings, pollerSettings, credentials);
                    }
                }
                catch (Exception ex)
                {
                    // continueOnNext is false because the loop itself proceeds to the next poller.
                    OnError(ex, false);
                }
            }
        }
#endregion

#region Private members - class IObserver<PollerResultAsync> implementation
        public void OnCompleted()
        {
            StartNext();
        }

        private void OnError(Exception error, bool continueOnNext)
        {
            foreach (PollerConfiguration pollerConfiguration in this.activeExecutor.PollerConfigs)
            {
                _log.ErrorFormat("Poller {0} for Entity:{1} execution failed exception:{2}", pollerConfiguration.Assignment.PollerType, pollerConfiguration.Assignment.ComposeNetObjectIdentifier(), error);
                Result.Results.Add(new PollerResultWrapper
                {
                    PollerAssignment = pollerConfiguration.Assignment,
                    Outcome = ResultState.Error,
                });
            }

            if (continueOnNext) StartNext();
        }

        public void OnError(Exception error)
        {
            // Async errors arrive from callbacks outside the loop, so they must restart it; sync
            // errors return into the loop.
            OnError(error, activeExecutor.Poller.IsAsync);
        }

        public void OnNext(PollerResultAsync value)
        {
            if (value == null) throw new ArgumentNullException("value");
            // Matches the configuration by reference equality of its Settings object, so settings
            // must be the instances taken from PollerConfigs.
            AddPollerResult(value.Result, activeExecutor.PollerConfigs.First(n => n.Settings == value.PollerSettingsBase));
        }
#endregion

#region IAsyncResult interface implementation [.NET 3.5]
        public IAsyncResult BeginExecute(IJobExecutionHost host, AsyncCallback callback, object stateObject)
        {
            // Must be set before execution starts so ExecutionFinished does not pulse the monitor.
            this.asyncExecution = true;

            PrepareExecution(host);

            this.AsyncCallback = callback;
            this.AsyncState = stateObject;

            // May complete fully before returning if every poller is synchronous, invoking the
            // callback on this thread.
            ExecuteInternal();

            return this;
        }

        public void EndExecute(IAsyncResult result)
        {
            if (result == null)
            {
                throw new ArgumentNullException("result");
            }

            // do we try to end execution with background poller-task or is it some other AsyncResult not derived from PollersJob ?
            if (!(result is PollersJob))
            {
                throw new ArgumentException("result");
            }

            // Wait until background execution is completed
            // Forces creation of the wait handle before IsCompleted is read, so a finish that
            // skipped the event is seen here instead of waiting on an event that was never set.
            WaitHandle handle = result.AsyncWaitHandle;
            Thread.MemoryBarrier();
            if (!result.IsCompleted)
            {
                handle.WaitOne();
            }

            FinalizeCompletion();

            if (this.waitAsync.IsValueCreated)
            {
                this.waitAsync.Value.Dispose();
            }
        }
#endregion

#region Private members - class IAsyncResult implementation
        // Storing callback passed to BeginExecute

        internal AsyncCallback AsyncCallback { get; set; }

        /// <summary>
        /// Retrieve supplied state object for AsyncCallback
        /// </summary>
        // Storing stateObject passed to BeginExecute
        public object AsyncState { get; protected set; }

        /// <summary>
        /// waitAsync object is for EndExecute. It's lazily constructed as it doesn't need always.
        /// Sync version of Execute method doesn't need to use
        /// </summary>
        public WaitHandle AsyncWaitHandle { get { return this.waitAsync.Value; } }

        /// <summary>
        /// Returns with 'false' generally.
        /// </summary>
        public bool CompletedSynchronously { get; set; }

        /// <summary>
        /// isCompleted is set to true if job is finished.(all poller task in the internal collection is done)
        /// EndExecute check this property
        /// </summary>
        public bool IsCompleted { get; set; }

#endregion
    }

    /// <summary>
    /// Job for collector to execute and complete one or more pollers, including pollers which support asynchronous polling.
    /// </summary>
    public abstract class PollersJobAsync : PollersJob, IAsyncJob
    {
        /// <summary>
        /// Start the job asynchronously and return the result.
        /// Individual poller task will is controlled by IPollerAsync instances supplied at <see cref="PollersJobDescription.Pollers"/>
        /// </summary>
        /// <remarks> 'callback' is also invoked asynchronously. </remarks>
        /// <param name="host">ValteMex.JobEngine jobengine</param>
        /// <param name="callback">Function pointer for callback</param>
        /// <param name="stateObject">state</param>
        /// <returns>This object to get execution result</returns>
        public new IAsyncResult BeginExecute(IJobExecutionHost host, AsyncCallback callback, object stateObject)
        {
            return base.BeginExecute(host, callback, stateObject);
        }

        /// <summary>
        /// Blocking mode, wait for job to complete. It does not result data to caller.
        /// </summary>
        /// <param name="result"></param>
        public new void EndExecute(IAsyncResult result)
        {
            base.EndExecute(result);
        }
    }

    #region Credentials
    /// <summary>
    /// Defines collection of SharedCredentials from all pollers which needs credentials.
    /// Holder object for all SharedCredentials
    /// Dictionary Key- PollerConfiguration.SettingID
    ///            Value- SharedCredentials
    /// </summary>
    [Serializable]
    [DataContract(Name = "PollersJobCredentials", Namespace = "http://schemas.valtemex.com/2008/Orion")]
    public class PollersJobCredentials : CredentialBase
    {
        /// <summary>
        /// Value returned as CredentialType for this credential class.
        /// </summary>
        public static string PollersJobCredentialsUri = "http://www.valtemex.com/orion/2008/03/credentials#pollersjob";

        public override string CredentialType
        {
            get
            {
                return PollersJobCredentialsUri;
            }
        }

        [DataMember]
        public Dictionary<int, Credential> Credentials { get; set; }

        public PollersJobCredentials()
        {
            Credentials = new Dictionary<int, Credential>();
        }

        /// <summary>
        /// Every Credential subtype is supplied as a known type so dictionary values deserialize as
        /// their concrete classes.
        /// </summary>
        private static IEnumerable<Type> GetKnownTypes()
        {
            return SerializationHelper.GetAllInheritedTypesWithCache(typeof(Credential));
        }

        public override string ToXmlString()
        {
            return SerializationHelper.ToXmlString(this, GetKnownTypes());
        }

        public static PollersJobCredentials FromXmlString(string xml)
        {
            return SerializationHelper.FromXmlString<PollersJobCredentials>(xml, GetKnownTypes());
        }
    }
    #endregion
}
