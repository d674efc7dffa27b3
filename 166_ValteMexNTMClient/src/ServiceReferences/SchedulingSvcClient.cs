/*
 * Talks to the job scheduling service over WCF, forwarding each IJobSchedulingService call to the
 * ClientBase channel. The parameterless constructor first checks the local SWNTMJobSchedulerSvc
 * Windows service and starts it if it is stopped or stopping, while the other constructors only
 * configure the endpoint. Each call except GetPublicKey logs a service fault or communication
 * error and rethrows it with throw, so callers still see the original exception and stack.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceProcess;
using ValteMex.JobEngine;
using ValteMex.Logging;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.JobSchedulingService.Contract;
using ValteMex.NTM.JobSchedulingService.Contract.Enums;
using ValteMex.NTM.JobSchedulingService.Contract.Faults;

namespace ValteMex.NTM.Client.ServiceReferences
{
	internal class SchedulingSvcClient : ClientBase<IJobSchedulingService>, IJobSchedulingService
	{
		private readonly Log log = new Log();

		/// <summary>
		/// Uses ClientBase's default endpoint from configuration. Any service status other than
		/// Stopped or StopPending, such as StartPending or Paused, takes the else branch and is
		/// logged as running.
		/// </summary>
		public SchedulingSvcClient()
		{
			using(var scheduleServiceConntroller = new ServiceController("SWNTMJobSchedulerSvc"))
			{
				if(scheduleServiceConntroller.Status.Equals(ServiceControllerStatus.Stopped) ||
					scheduleServiceConntroller.Status.Equals(ServiceControllerStatus.StopPending))
				{
					log.Warn("SWNTMJobSchedulerSvc service was stopped. Starting service ...");
					// Start only requests the start, so wait until the service reports Running
					// before the first call is made.
					scheduleServiceConntroller.Start();
					// If the service has not reached Running within 30 seconds, WaitForStatus
					// throws System.ServiceProcess.TimeoutException and the client is not
					// constructed.
					scheduleServiceConntroller.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(30));
					log.Info("SWNTMJobSchedulerSvc service is started");
				}
				else
				{
					log.Info("SWNTMJobSchedulerSvc service status is 'Running'");
				}
			}
		}

		/// <summary>
		/// These constructors skip the Windows service check, so the service must already be
		/// running when a call is made.
		/// </summary>
		public SchedulingSvcClient(string endpointConfigurationName) : base(endpointConfigurationName)
		{
		}

		public SchedulingSvcClient(string endpointConfigurationName, string remoteAddress) : base(endpointConfigurationName, remoteAddress)
		{
		}

		public SchedulingSvcClient(string endpointConfigurationName, EndpointAddress remoteAddress) : base(endpointConfigurationName, remoteAddress)
		{
		}

		public SchedulingSvcClient(Binding binding, EndpointAddress remoteAddress) : base(binding, remoteAddress)
		{
		}

		#region Implementation of IJobSchedulingService

		public Guid ScheduleJob(ScheduledJob job)
		{
			try
			{
				return Channel.ScheduleJob(job);
			}
			catch(FaultException<NTMJobsFault> ex)
			{
				// FaultException<NTMJobsFault> derives from CommunicationException, so this clause
				// has to stay above the general one. The logged message and stack trace are the
				// ones carried in the fault detail sent by the service.
				log.ErrorFormat("Message: {0}; {1} StackTrace: {2}", ex.Detail.Message, Environment.NewLine, ex.Detail.StackTrace);
				throw;
			}
			catch(CommunicationException comEx)
			{
				// Any other communication failure, including untyped faults, is logged with its
				// full ToString text.
				log.ErrorFormat("Error occured durig communication with a service (job scheduling): {0}", comEx.ToString());
				throw;
			}
		}

		public IEnumerable<string> GetJobProgressRecords(Guid jobId, int startingIndex)
		{
			try
			{
				return Channel.GetJobProgressRecords(jobId, startingIndex);
			}
			catch(FaultException<NTMJobsFault> ex)
			{
				log.ErrorFormat("Message: {0}; {1} StackTrace: {2}", ex.Detail.Message, Environment.NewLine, ex.Detail.StackTrace);
				throw;
			}
			catch(CommunicationException comEx)
			{
				log.ErrorFormat("Error occured durig communication with a service (progress records retrieval): {0}", comEx.ToString());
				throw;
			}
		}

		public JobStatus GetJobStatus(Guid jobId)
		{
			try
			{
				// A channel timeout raises System.TimeoutException, which is not a
				// CommunicationException, so neither clause logs it and it passes straight to the
				// caller.
				return Channel.GetJobStatus(jobId);
			}
			catch(FaultException<NTMJobsFault> ex)
			{
				log.ErrorFormat("Message: {0}; {1} StackTrace: {2}", ex.Detail.Message, Environment.NewLine, ex.Detail.StackTrace);
				throw;
			}
			catch(CommunicationException comEx)
			{
				log.ErrorFormat("Error occured durig communication with a service (job status check): {0}", comEx.ToString());
				throw;
			}
		}

		public ScheduledJobResultBase GetJobResult(Guid jobId, bool cleanResults)
		{
			try
			{
				return Channel.GetJobResult(jobId, cleanResults);
			}
			catch(FaultException<NTMJobsFault> ex)
			{
				log.ErrorFormat("Message: {0}; {1} StackTrace: {2}", ex.Detail.Message, Environment.NewLine, ex.Detail.StackTrace);
				throw;
			}
			catch(CommunicationException comEx)
			{
				log.ErrorFormat("Error occured durig communication with a service (getting job result): {0}", comEx.ToString());
				throw;
			}
		}

		public IEnumerable<ScheduledJobResultBase> GetAllJobResults(Guid jobId)
		{
			try
			{
				return Channel.GetAllJobResults(jobId);
			}
			catch(FaultException<NTMJobsFault> ex)
			{
				log.ErrorFormat("Message: {0}; {1} StackTrace: {2}", ex.Detail.Message, Environment.NewLine, ex.Detail.StackTrace);
				throw;
			}
			catch(CommunicationException comEx)
			{
				log.ErrorFormat("Error occured durig communication with a service (getting all job results): {0}", comEx.ToString());
				throw;
			}
		}

		public void CancelJob(Guid jobId)
		{
			try
			{
				// No typed fault is caught here, so an NTMJobsFault still reaches the
				// CommunicationException clause below and is logged with ToString before being
				// rethrown.
				Channel.CancelJob(jobId);
			}
			catch(CommunicationException comEx)
			{
				log.ErrorFormat("Error occured durig communication with a service (job cancellation): {0}", comEx.ToString());
				throw;
			}
		}

		public void RemoveJobs(Guid[] jobIds)
		{
			try
			{
				Channel.RemoveJobs(jobIds);
			}
			catch(CommunicationException comEx)
			{
				log.ErrorFormat("Error occured durig communication with a service (job removal): {0}", comEx.ToString());
				throw;
			}
		}

		public void RemoveJobResults(Guid jobId)
		{
			try
			{
				Channel.RemoveJobResults(jobId);
			}
			catch(CommunicationException comEx)
			{
				log.ErrorFormat("Error occured durig communication with a service (job results removal): {0}", comEx.ToString());
				throw;
			}
		}

		public void UpdateJob(Guid jobId, ScheduledJob job, bool executeImmediately)
		{
			try
			{
				Channel.UpdateJob(jobId, job, executeImmediately);
			}
			catch(FaultException<InvalidScheduledJobFault> ex)
			{
				// Unlike the NTMJobsFault handlers, this logs the fault's Reason and the
				// client-side stack trace of the exception, not details sent by the service.
				log.ErrorFormat("Message: {0}; {1} StackTrace: {2}", ex.Reason, Environment.NewLine, ex.StackTrace);
				throw;
			}
			catch(FaultException<JobNotFoundFault> ex)
			{
				log.ErrorFormat("Message: {0}; {1} StackTrace: {2}", ex.Reason, Environment.NewLine, ex.StackTrace);
				throw;
			}
			catch(CommunicationException comEx)
			{
				log.ErrorFormat("Error occured durig communication with a service (job update): {0}", comEx.ToString());
				throw;
			}
		}

		public Guid CopyScheduledJob(Guid jobId)
		{
			try
			{
				return Channel.CopyScheduledJob(jobId);
			}
			catch(CommunicationException comEx)
			{
				log.ErrorFormat("Error occured durig communication with a service (job copying): {0}", comEx.ToString());
				throw;
			}
		}

		public void AddLastHistoryRecord(Guid jobId, IEnumerable<DiscoveredNodeEntry> lstDiscoveredNodes, string password)
		{
			try
			{
				// The password travels with the node list as an ordinary call argument, and this
				// wrapper never writes it to the log.
				Channel.AddLastHistoryRecord(jobId, lstDiscoveredNodes, password);
			}
			catch(CommunicationException comEx)
			{
				log.ErrorFormat("Error occured durig communication with a service (creating of new history record): {0}", comEx.ToString());
				throw;
			}
		}

		public string GetPublicKey()
		{
			// This call is not wrapped in try/catch, so faults and communication errors reach the
			// caller without a log entry.
			return Channel.GetPublicKey();
		}

		#endregion
	}
}
