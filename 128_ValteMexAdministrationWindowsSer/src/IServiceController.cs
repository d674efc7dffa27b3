/*
 * Abstracts the members of a System.ServiceProcess service controller that this code uses: the
 * service name, its status, whether it can stop, waiting for a status, and start and stop.
 * Implementations are disposable.
 */
using System;
using System.ServiceProcess;

namespace ValteMex.Administration.WindowsServices
{
    public interface IServiceController : IDisposable
    {
        bool CanStop { get; }
        string ServiceName { get; }
        ServiceControllerStatus Status { get; }

        void WaitForStatus(ServiceControllerStatus waitForStatus, TimeSpan timeout);

        /// <summary>
        /// for kill 
        /// </summary>
        void Stop();

        /// <summary>
        /// for restart
        /// </summary>
        void Start();
    }
}
