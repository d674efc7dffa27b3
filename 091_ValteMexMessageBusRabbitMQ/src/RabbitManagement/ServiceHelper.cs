/*
 * Reports the current status of the Windows service named RabbitMQ, opening a new
 * ServiceController on each call and disposing it afterwards.
 */
using System.ServiceProcess;

namespace ValteMex.MessageBus.RabbitMQ.RabbitManagement
{
    internal class ServiceHelper : IServiceHelper
    {
        public string ServiceName { get; } = "RabbitMQ";

        public ServiceControllerStatus GetServiceStatus()
        {
            using (var ctrl = new ServiceController(ServiceName))
            {
                return ctrl.Status;
            }
        }
    }
}
