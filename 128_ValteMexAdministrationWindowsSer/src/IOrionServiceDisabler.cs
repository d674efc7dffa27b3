/*
 * Contract for disabling the product's services within a timeout, with cancellation and optional
 * logging.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using ValteMex.Administration.Contract.Logger;

namespace ValteMex.Administration.WindowsServices
{
    public interface IOrionServiceDisabler
    {
        Task DisableOrionServices(TimeSpan timeout, CancellationToken cancel, ILogger logger = null);
    }
}
