/*
 * Creates a ServiceHost for an instance and address; JobSchedulerEventsServiceBase opens hosts
 * through it.
 */
using System;
using System.ServiceModel;

namespace ValteMex.JobEngine.Client
{
	public interface IServiceHostFactory
	{
		ServiceHost CreateServiceHost<T>(T instance, Uri address);
	}
}
