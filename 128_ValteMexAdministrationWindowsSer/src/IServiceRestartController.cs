/*
 * Reads, sets and clears a service's restart-on-failure setting by service name, and is
 * disposable.
 */
using System;

namespace ValteMex.Administration.WindowsServices
{
    public interface IServiceRestartController : IDisposable
    {
        void DisableRestartOnFailure(string serviceName);
        bool HasRestartOnFailure(string serviceName);
        void SetRestartOnFailure(string serviceName);
    }
}
