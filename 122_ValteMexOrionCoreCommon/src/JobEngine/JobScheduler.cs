/*
 * Puts a JobEngine scheduler proxy behind IJobSchedulerHelper so that every call goes through one
 * error funnel. Static factory methods choose a remote or a local proxy. Each interface member
 * hands its proxy call to ExecuteJobSchedulerOperation, which logs any exception and rethrows it
 * as JobSchedulerException tagged with the operation name. RemoveJob and RemoveJobs catch that
 * wrapped exception and log it as a warning instead. Disposing the instance disposes the proxy it
 * was given.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using System.Xml;

using ValteMex.JobEngine;
using ValteMex.JobEngine.Client;
using ValteMex.Orion.Common;

namespace ValteMex.Orion.Core.Common.JobEngine
{
    /// <summary>Implements IJobScheduler Interface for easy backward compatible use of JobEngine v2 client in Orion project.</summary>
    [Obsolete("This client is obsolete. Use new client in ValteMex.JobEngine.v2.Client nuget")]
    public class JobScheduler : IJobSchedulerHelper
    {
        private static readonly ValteMex.Logging.Log log = new ValteMex.Logging.Log();

        /// <summary>
        /// One factory is shared by every instance and by both static factory methods.
        /// </summary>
        private static readonly JobSchedulerProxyFactory jobSchedulerProxyFactory = new JobSchedulerProxyFactory();
        private readonly IJobSchedulerProxy jobSchedulerProxy;

        public static IJobSchedulerHelper GetMainInstance()
        {
            // Example: a setting that is empty, whitespace, or equal to this machine's name
            // (compared ignoring case) gives a local proxy. Any other host name gives a remote
            // proxy to that host.
            string hostName = WebSettingsDAL.Get("JobSchedulerHost");

            if (!string.IsNullOrWhiteSpace(hostName) && !Environment.MachineName.Equals(hostName, StringComparison.OrdinalIgnoreCase))
            {
                return new JobScheduler(jobSchedulerProxyFactory.CreateJobSchedulerProxy(hostName));
            }
            else
            {
                return new JobScheduler(jobSchedulerProxyFactory.CreateLocalJobSchedulerProxy());
            }
        }

        public static IJobSchedulerHelper GetLocalInstance()
        {
            return new JobScheduler(jobSchedulerProxyFactory.CreateLocalJobSchedulerProxy());
        }

        /// <summary>
        /// The instance takes ownership of the proxy, and Dispose releases it.
        /// </summary>
        internal JobScheduler(IJobSchedulerProxy jobSchedulerProxy)
        {
            this.jobSchedulerProxy = jobSchedulerProxy;
        }

        private static void ExecuteJobSchedulerOperation(string operationName, Action operation)
        {
            // Adapts the void overload to the generic one so both share the same exception
            // mapping.
            ExecuteJobSchedulerOperation(operationName, () =>
            {
                operation();
                return 0; // This will be ignored, it's here because compiler doesn't accept Action wrapped into Func.
            });
        }

        /// <summary>
        /// Catch order matters. ActionNotSupportedException and FaultException derive from
        /// CommunicationException, so they must come before it, or their specific messages would
        /// never be used. TimeoutException is not a CommunicationException and is handled on its
        /// own. For example, a timeout in AddJob is rethrown with the message "AddJob: JobScheduler
        /// channel threw TimeoutException."
        /// </summary>
        private static T ExecuteJobSchedulerOperation<T>(string operationName, Func<T> operation)
        {
            try
            {
                return operation();
            }
            catch (TimeoutException exception)
            {
                throw ConstructAndLogJobEngineException(exception, $"{operationName}: JobScheduler channel threw TimeoutException.");
            }
            catch (ActionNotSupportedException exception)
            {
                throw ConstructAndLogJobEngineException(exception, $"{operationName}: JobScheduler channel threw ActionNotSupportedException.");
            }
            catch (FaultException exception)
            {
                throw ConstructAndLogJobEngineException(exception, $"{operationName}: JobScheduler channel threw FaultException.");
            }
            catch (CommunicationException exception)
            {
                throw ConstructAndLogJobEngineException(exception, $"{operationName}: JobScheduler channel threw CommunicationException.");
            }
            catch (Exception exception)
            {
                // Wrap all the remaining exception types and log any exception that was thrown.
                throw ConstructAndLogJobEngineException(exception, $"{operationName}: Could not reach JobEngine v2 service.");
            }
        }

        /// <summary>
        /// Wraps the original as the inner exception and logs the wrapper at error level. It
        /// returns the wrapper instead of throwing it, so each catch block shows an explicit throw.
        /// </summary>
        private static Exception ConstructAndLogJobEngineException(Exception origin, string message)
        {
            var exception = new JobSchedulerException(message, origin);
            log.Error(exception.LoggingMessage, exception);
            return exception;
        }

        #region IJobScheduler Members

        /// <summary>
        /// Each member passes a fixed operation name, which becomes the prefix of the error message
        /// if the proxy call fails.
        /// </summary>
        public void CancelJob(Guid jobId) => ExecuteJobSchedulerOperation("CancelJob", () => jobSchedulerProxy.CancelJob(jobId));
        public void Clear(string productNamespace) => ExecuteJobSchedulerOperation("Clear", () => jobSchedulerProxy.Clear(productNamespace));
        public void AddExecutionEngine(Uri executionEngineUri, bool enabled) => ExecuteJobSchedulerOperation("AddExecutionEngine", () => jobSchedulerProxy.AddExecutionEngine(executionEngineUri, enabled));
        public Guid AddJob(ScheduledJob jobConfiguration) => ExecuteJobSchedulerOperation("AddJob", () => jobSchedulerProxy.AddJob(jobConfiguration));
        public void AddPolicy(XmlElement policy) => ExecuteJobSchedulerOperation("AddPolicy", () => jobSchedulerProxy.AddPolicy(policy));
        public void RemoveExecutionEngine(Uri executionEngineUri) => ExecuteJobSchedulerOperation("RemoveExecutionEngine", () => jobSchedulerProxy.RemoveExecutionEngine(executionEngineUri));
        /// <summary>
        /// A failure here has already been logged as an error by the wrapper. It is then logged
        /// again as a warning and not rethrown, so callers see no difference between a failed
        /// removal and a successful one.
        /// </summary>
        public void RemoveJob(Guid jobId)
        {
            try
            {
                ExecuteJobSchedulerOperation("RemoveJob", () => jobSchedulerProxy.RemoveJob(jobId));
            }
            catch (Exception ex)
            {
                log.WarnFormat("Exception while removing job {0}.  Exception: {1}", jobId, ex);
            }
        }
        /// <summary>
        /// Same handling as RemoveJob, applied to a batch of job ids in one proxy call.
        /// </summary>
        public void RemoveJobs(Guid[] jobIds)
        {
            try
            {
                ExecuteJobSchedulerOperation("RemoveJobs", () => jobSchedulerProxy.RemoveJobs(jobIds));
            }
            catch (Exception ex)
            {
                log.WarnFormat("Exception while removing jobs {0}.  Exception: {1}", jobIds, ex);
            }
        }
        public void RemovePolicy(string policyId) => ExecuteJobSchedulerOperation("RemovePolicy", () => jobSchedulerProxy.RemovePolicy(policyId));
        public bool ExecutionEngineExists(Uri executionEngineUri) => ExecuteJobSchedulerOperation("ExecutionEngineExists", () => jobSchedulerProxy.ExecutionEngineExists(executionEngineUri));
        public bool PolicyExists(string policyId) => ExecuteJobSchedulerOperation("PolicyExists", () => jobSchedulerProxy.PolicyExists(policyId));
        public void UpdateJob(Guid jobId, ScheduledJob job, bool executeImmediately) => ExecuteJobSchedulerOperation("UpdateJob", () => jobSchedulerProxy.UpdateJob(jobId, job, executeImmediately));
        public string GetPublicKey() => ExecuteJobSchedulerOperation("GetPublicKey", () => jobSchedulerProxy.GetPublicKey());
        public IList<ExecutionEngineInfo> EnumerateExecutionEngines() => ExecuteJobSchedulerOperation("EnumerateExecutionEngines", () => jobSchedulerProxy.EnumerateExecutionEngines());
        public ScheduledJobInfo[] EnumerateScheduledJobs() => ExecuteJobSchedulerOperation("EnumerateScheduledJobs", () => jobSchedulerProxy.EnumerateScheduledJobs());
        public IList<XmlElement> EnumeratePolicies() => ExecuteJobSchedulerOperation("EnumeratePolicies", () => jobSchedulerProxy.EnumeratePolicies());
        public void ResumeExecutionEngine(Uri executionEngineUri) => ExecuteJobSchedulerOperation("ResumeExecutionEngine", () => jobSchedulerProxy.ResumeExecutionEngine(executionEngineUri));
        public void SuspendExecutionEngine(Uri executionEngineUri) => ExecuteJobSchedulerOperation("SuspendExecutionEngine", () => jobSchedulerProxy.SuspendExecutionEngine(executionEngineUri));
        public void UpdatePolicy(XmlElement policy) => ExecuteJobSchedulerOperation("UpdatePolicy", () => jobSchedulerProxy.UpdatePolicy(policy));
        public Stream GetJobResultStream(Guid jobId, string streamName) => ExecuteJobSchedulerOperation("GetJobResultStream", () => jobSchedulerProxy.GetJobResultStream(jobId, streamName));
        public void DeleteJobResult(Guid jobId) => ExecuteJobSchedulerOperation("DeleteJobResult", () => jobSchedulerProxy.DeleteJobResult(jobId));

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Runs only if Dispose was never called. Dispose(bool) disposes the proxy whatever the
        /// flag, so this path disposes it too.
        /// </summary>
        ~JobScheduler()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            // Stops the finalizer from running a second dispose after an explicit one.
            GC.SuppressFinalize(this);
        }

        protected void Dispose(bool disposing)
        {
            jobSchedulerProxy?.Dispose();
        }

        #endregion
    }
}
