/*
 * Wraps one poller so the job can drive sync, async, single and grouped implementations through
 * one call path, whichever interfaces the poller implements. DoPoll and DoPollAsync each take the
 * whole list of poller settings. Each produced result is paired with its setting and pushed
 * through the inherited observable. Failures go out as an error notification instead of being
 * thrown to the caller. Only the async path signals completion after its results, so a subscriber
 * must be attached before either poll method is called.
 */
using System;
using System.Linq;
using ValteMex.Logging;
using ValteMex.Orion.Core.SharedCredentials;
using ValteMex.Orion.Pollers.Framework;
using System.Collections.Generic;

namespace ValteMex.Orion.Collector.Plugins.Pollers
{
    /// <summary>
    /// Wrapper class around IPoller interface.
    /// IPoller may follow different signature, wrapper aims to hide such signature differences
    /// and it provides additional functionality.
    /// </summary>
    internal class PollerExecutor : Observable<PollerResultAsync>, IObserver<PollerResultAsync>
    {
        private readonly IPoller poller;

        public IPollerInit PollerInit { get { return poller as IPollerInit; } }

        public PollerDescription Description { get { return poller.Description; } }

        /// <summary>
        /// Async is decided by the two async interfaces only; grouped support is checked separately
        /// in SupportGroupedPoller, so a poller can be async and grouped at once.
        /// </summary>
        public bool IsAsync { get { return poller is IPollerAsync || poller is IPollerGroupedAsync; } }

        public PollerExecutor(IPoller poller)
        {
            if (poller == null)
                throw new ArgumentNullException("poller");
            this.poller = poller;
        }

        /// <summary>
        /// Use poller with multiple pollerSettings (for Description.GroupedPoller=true)
        /// and publish result for each pollerSetting to observers.
        /// </summary>
        public async void DoPollAsync(GlobalSettingsBase globalSettings, SettingsBase nodeSettings, IEnumerable<PollerSettingsBase> pollerSettings, Credential credentials)
        {
            try
            {
                // IPollerAsync is tested first, so a poller implementing both async interfaces is
                // polled once per setting, awaiting each before the next.
                if (poller is IPollerAsync)
                {
                    var pollerAsync = poller as IPollerAsync;
                    foreach (var setting in pollerSettings)
                    {
                        var result = await pollerAsync.DoPollAsync(globalSettings, nodeSettings, setting, credentials);
                        OnNext(new PollerResultAsync(result, setting));
                    }
                }
                else if (poller is IPollerGroupedAsync)
                {
                    var result = await (poller as IPollerGroupedAsync).DoPoll(globalSettings, nodeSettings, pollerSettings, credentials);
                    // Results are matched to settings by position, so the counts must agree. For
                    // example, 3 settings and 2 results publish nothing and only send this error.
                    // The settings sequence is enumerated again here and by ElementAt.
                    if (result.Count != pollerSettings.Count())
                    {
                        OnError(new IndexOutOfRangeException("PollerSettings count does not match PollerResults count"));
                        return;
                    }
                    for (int i = 0; i < result.Count; i++)
                    {
                        OnNext(new PollerResultAsync(result[i], pollerSettings.ElementAt(i)));
                    }
                }
                else
                {
                    throw new NotImplementedException("Unknown poller implementation");
                }
                // Reached only when every result was published; the mismatch return and the catch
                // block skip completion and send only an error.
                OnCompleted();
            }
            catch (Exception ex)
            {
                OnError(ex);
            }
        }

        /// <summary>
        /// Use poller with multiple pollerSettings (for Description.GroupedPoller=true)
        /// and publish result for each pollerSetting to observers.
        /// </summary>
        public void DoPoll(GlobalSettingsBase globalSettings, SettingsBase nodeSettings, IEnumerable<PollerSettingsBase> pollerSettings, Credential credentials)
        {
            try
            {
                // A grouped poller gets all settings in one call. Any other poller falls to the
                // per-setting branch below, with one plain DoPoll per setting in order.
                if (poller is IPollerGrouped)
                {
                    var results = (poller as IPollerGrouped).DoPoll(globalSettings, nodeSettings, pollerSettings, credentials);
                    if (results.Count != pollerSettings.Count())
                    {
                        OnError(new IndexOutOfRangeException("PollerSettings count does not match PollerResults count"));
                        return;
                    }
                    for (int i = 0; i < results.Count; i++)
                    {
                        OnNext(new PollerResultAsync(results[i], pollerSettings.ElementAt(i)));
                    }
                }
                else if (poller != null)
                {
                    foreach (var setting in pollerSettings)
                    {
                        var result = poller.DoPoll(globalSettings, nodeSettings, setting, credentials);
                        OnNext(new PollerResultAsync(result, setting));
                    }
                }
                else
                {
                    throw new NotImplementedException("Unknown poller implementation");
                }
            }
            catch (Exception ex)
            {
                OnError(ex);
            }
        }

        #region IObserver implementation
        /// <summary>
        /// These explicit members let the executor subscribe to another observable and relay its
        /// notifications unchanged to its own observers.
        /// </summary>
        void IObserver<PollerResultAsync>.OnCompleted()
        {
            OnCompleted();
        }

        void IObserver<PollerResultAsync>.OnError(Exception error)
        {
            OnError(error);
        }

        void IObserver<PollerResultAsync>.OnNext(PollerResultAsync value)
        {
            OnNext(value);
        }
        #endregion IObserver implementation

        /// <summary>
        /// Cancel poller
        /// </summary>
        public void Cancel()
        {
            poller.Cancel();
        }
        /// <summary>
        /// Check if poller is of grouped type
        /// </summary>
        public bool SupportGroupedPoller { get { return poller is IPollerGrouped || poller is IPollerGroupedAsync; } }
    }
}
