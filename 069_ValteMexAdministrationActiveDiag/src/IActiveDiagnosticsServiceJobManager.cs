/*
 * What the jobs read from the manager through the scheduler context: the logger, the data access
 * and the proxy provider, plus Start to schedule and run the jobs.
 */
using ValteMex.Administration.Contract.Logger;

namespace ValteMex.Administration.ActiveDiagnosticsService
{
    public interface IActiveDiagnosticsServiceJobManager
    {
        ILogger Log { get; }
        IActiveDiagnosticsServiceDataAccess DataAccess { get; }
        IProxyProvider ProxyProvider { get; }

        void Start();
    }
}
