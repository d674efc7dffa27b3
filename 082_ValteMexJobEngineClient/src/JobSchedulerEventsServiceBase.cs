using System;
using System.ServiceModel;

using ValteMex.Orion.Core.Common;

namespace ValteMex.JobEngine.Client
{
	/// <summary>
	/// A base class to implement the IJobSchedulerEvents service.
	/// </summary>
	[ServiceBehavior(
		InstanceContextMode = InstanceContextMode.Single,
		IncludeExceptionDetailInFaults = true,
		AutomaticSessionShutdown = true,
		ConcurrencyMode = ConcurrencyMode.Multiple)]
	public abstract class JobSchedulerEventsServiceBase : IJobSchedulerEvents, IDisposable
	{
		/// <summary>
		/// Null whenever the host is closed; SetServiceEndpointForHost uses that to refuse address
		/// changes once Open has run.
		/// </summary>
		private protected ServiceHost serviceHost;

		private readonly IServiceHostFactory serviceHostFactory;

		public Uri Uri { get; private set; }

		/// <summary>
		/// Instantiates a new instance of the JobSchedulerEvents service.
		/// </summary>
		/// <param name="endpointSuffix">Suffix of the service endpoint address (ie. localhost/JobSchedulerEvents_suffix).</param>
		protected JobSchedulerEventsServiceBase(string endpointSuffix) :
			this(new NetTcpServiceHostFactory(), endpointSuffix)
		{
		}

		/// <summary>
		/// The address is fixed here, before any derived constructor body runs, so a derived Open
		/// that calls base.Open first already sees the final Uri.
		/// </summary>
		private protected JobSchedulerEventsServiceBase(IServiceHostFactory factory, string endpointSuffix)
		{
			serviceHostFactory = factory;

			// Note: Setting endpoint address (thus the whole URI) goes here and NOT to Open() like with most WCF services,
			//		 because if we called base.Open() from overriden Open() in derived type (that is as the very first action
			//		 in it), then the customized parameters (endpoint URI in this case) would be set only after (base) Open()
			//		 finishes.

			SetServiceEndpointForHost(endpointSuffix);
		}

		/// <summary>
		/// Setter for service endpoint.
		/// </summary>
		/// <param name="endpointSuffix">Suffix of the service endpoint address (ie. localhost/JobSchedulerEvents_suffix).</param>
		protected void SetServiceEndpointForHost(string endpointSuffix)
		{
			// Changing the address of an open host would leave Uri out of step with the listening
			// endpoint.
			if (serviceHost != null)
			{
				throw new InvalidOperationException("Setting endpoint address after calling open is invalid.");
			}

			Uri = ConstructUri(endpointSuffix);
		}

		/// <summary>
		/// Opens a connection to the service.
		/// </summary>
		public void Open()
		{
			// Creation (so as opening) of the ServiceHost is here rather than in contructor, because
			//		serviceHost has to exist ONLY when the connection is open. You can't open a connection twice, so the
			//		simplest way is to always recreate the host.
			serviceHost = serviceHostFactory.CreateServiceHost<IJobSchedulerEvents>(this, Uri);
			// Each Open builds a fresh host, because a WCF communication object cannot be reopened
			// once it has been closed.
			serviceHost.Open();
		}

		/// <summary>
		/// Closes a connection to the service.
		/// </summary>
		public void Close()
		{
			// Closing twice, or before any Open, passes a null host here.
			MessageUtilities.ShutdownCommunicationObject(serviceHost);

			// Clearing the host lets Open build a new one and lets the endpoint be changed again.
			serviceHost = null;
		}

		/// <summary>
		/// Constructs an endpoint URI for the supplied suffix.
		/// </summary>
		/// <param name="endpointSuffix"></param>
		private static Uri ConstructUri(string endpointSuffix)
		{
			var uri = JobEngineWcfSettings.GetLocalJobSchedulerEventsAddress(endpointSuffix);

			// An endpoint suffix that yields a malformed address fails at construction time, not
			// later at Open.
			if (!uri.IsWellFormedOriginalString())
			{
				throw new ArgumentException(
					$"The supplied endpoint '{endpointSuffix}' produces an invalid URI: {uri}",
					nameof(endpointSuffix));
			}

			return uri;
		}

		#region IJobSchedulerEvents Members
		public abstract void OnJobFinished(FinishedJobInfo[] jobFinishedInfo);
		public abstract void OnJobProgress(JobProgress[] jobProgress);
		#endregion

		#region IDisposable Members
		/// <summary>
		/// Disposes unmanaged resources.
		/// </summary>
		public void Dispose()
		{
			// Dispose just closes the host, so a later Open still works.
			Close();
		}
		#endregion
	}

}
