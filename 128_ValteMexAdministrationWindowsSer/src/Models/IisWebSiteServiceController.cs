/*
 * Drives an IIS site and its application pool through IOrionServiceController using
 * Microsoft.Web.Administration. ChangeState is the shared path: it returns Failure when no site
 * was supplied. Otherwise it runs the given action, logs the site's resulting state and returns
 * Success. Start brings the pool up before the site, stop takes the site down before the pool, and
 * pool transitions are polled by WaitPoolStateAsync.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Web.Administration;
using ValteMex.Administration.Contract.ServiceManager;
using ValteMex.Administration.Utils.Helpers;
using ValteMex.Logging;

namespace ValteMex.Administration.WindowsServices.Models
{
    public class IisWebSiteServiceController : DisposableBase, IOrionServiceController
    {
        private static readonly Log log = new Log();
        private readonly Site site;
        private readonly ApplicationPool pool;

        public IisWebSiteServiceController(Site site, ApplicationPool pool)
        {
            this.site = site;
            this.pool = pool;
        }

        /// <summary>
        /// Exceptions thrown by doAction are not caught, so they fault the returned task instead of
        /// producing a Failure result.
        /// </summary>
        private async Task<ServiceOperationResult> ChangeState(string actionName, Func<Task> doAction)
        {
            if (site == null)
            {
                return new ServiceOperationResult(ServiceOperationResult.ResultType.Failure, "WebSite not found");
            }

            log.DebugFormat("Calling '{0}' on service '{1}'", actionName, site.Name);

            await doAction().ConfigureAwait(false);

            log.InfoFormat("Service '{0}' state changed to '{1}'", site.Name, site.State);

            Dispose();

            return new ServiceOperationResult(ServiceOperationResult.ResultType.Success);
        }

        public Task<ServiceOperationResult> TryStartAsync(TimeSpan timeout)
        {
            return ChangeState("start", async () =>
            {
                // The pool is started and awaited before the site is started, and each step is
                // skipped when that object is already Started.
                if (pool.State != ObjectState.Started)
                {
                    pool.Start();
                    await WaitPoolStateAsync(ObjectState.Started).ConfigureAwait(false);
                }

                if (site.State != ObjectState.Started)
                {
                    site.Start();
                }
            });
        }

        public Task<ServiceOperationResult> TryStopAsync(TimeSpan timeout)
        {
            return ChangeState("stop", async () =>
            {
                // The site is stopped first, then the pool, whose stop is polled until it reports
                // Stopped.
                if (site.State != ObjectState.Stopped)
                {
                    site.Stop();
                }

                if (pool.State != ObjectState.Stopped)
                {
                    pool.Stop();
                    await WaitPoolStateAsync(ObjectState.Stopped).ConfigureAwait(false);
                }
            });
        }

        /// <summary>
        /// The start runs whatever the stop returned, and only the start's result is reported.
        /// </summary>
        public async Task<ServiceOperationResult> TryRestartAsync(TimeSpan timeout)
        {
            await TryStopAsync(timeout).ConfigureAwait(false);
            return await TryStartAsync(timeout).ConfigureAwait(false);
        }

        public Task<ServiceOperationResult> TryDisableAsync(TimeSpan timeout)
        {
            return ChangeState("disable", async () =>
            {
                // Yield makes the lambda hand control back before touching the pool, so the flag
                // change runs as a continuation.
                await Task.Yield();

                // Only the pool's AutoStart flag is cleared; the site and pool keep their current
                // running state.
                if (pool.AutoStart)
                {
                    pool.AutoStart = false;
                }
            });
        }

        /// <summary>
        /// Checks the state before each delay with hops 0 through 180, so at most 181 delays of 500
        /// ms, about 90.5 seconds. It then returns silently whether or not the state was reached,
        /// independent of the caller's timeout.
        /// </summary>
        private async Task WaitPoolStateAsync(ObjectState state)
        {
            for (var currentWaitHop = 0; pool.State != state && currentWaitHop <= 180; currentWaitHop++)
            {
                await Task.Delay(500).ConfigureAwait(false);
            }
        }

        protected override void Dispose(bool disposing)
        {
        }
    }
}
