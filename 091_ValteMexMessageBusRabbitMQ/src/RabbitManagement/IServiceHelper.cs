/*
 * Abstracts a Windows service's name and the lookup of its current controller status.
 */
using System.ServiceProcess;

namespace ValteMex.MessageBus.RabbitMQ.RabbitManagement
{
	interface IServiceHelper
	{
		string ServiceName { get; }
		ServiceControllerStatus GetServiceStatus();
	}
}
