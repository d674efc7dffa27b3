/*
 * Keeps a last-known feature set refreshed in the background so TryGetFeatures can answer without
 * blocking. A timer fires once at construction, then reschedules itself ten minutes after a
 * success or one minute after a failure, and a features-changed notification triggers an immediate
 * refresh. TryGetFeatures returns false until the first refresh succeeds, and a failed refresh
 * keeps the previous set.
 */
namespace ValteMex.Orion.Feature.Client
{
    using ValteMex.Common.Timers;
    using Logging;
    using Notifier;
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using Utils;

    internal class NonBlockingFeatureClient : INonBlockingFeatureClient, IDisposable
    {
        private readonly IFeatureClient _featureClient;
        private readonly ITimer _refreshTimer;
        private readonly IFeaturesChangedNotifier _featuresChangedNotifier;
        private readonly ValteMex.Logging.Log _log = new ValteMex.Logging.Log();

        private IReadOnlySet<string> _features;
        
        private readonly TimeSpan _timeoutAfterFailedAttempt = TimeSpan.FromMinutes(1);
        private readonly TimeSpan _timeoutAfterSuccessfulRefresh = TimeSpan.FromMinutes(10);

        public NonBlockingFeatureClient(IFeatureClient featureClient)
            : this(featureClient, new ThreadingTimerFactory(), new IoC.FeaturesChangedNotifierFactory().GetFeaturesChangedNotifier())
        {
        }

        internal NonBlockingFeatureClient(IFeatureClient featureClient, ITimerFactory timerFactory, IFeaturesChangedNotifier featuresChangedNotifier)
        {
            _featureClient = featureClient ?? throw new ArgumentNullException(nameof(featureClient));
            // A due time of zero and an infinite period make the timer fire once right away;
            // RefreshCacheOnTimer sets every later schedule.
            _refreshTimer = timerFactory.CreateTimer(_ => RefreshCacheOnTimer(), null, TimeSpan.Zero, Timeout.InfiniteTimeSpan);
            _featuresChangedNotifier = featuresChangedNotifier ?? throw new ArgumentNullException(nameof(featuresChangedNotifier));

            _featuresChangedNotifier.FeaturesChanged += RefreshCacheOnLicenseChange;
        }

        private void RefreshCacheOnTimer()
        {
            _log.VerboseFormat("Attempting to refresh feature client cache. (reason: timer)");

            // Stopping the timer first keeps a slow GetFeatures call from overlapping the next
            // tick.
            _refreshTimer.Change(Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
            var nextTimeout = _timeoutAfterSuccessfulRefresh;
            try
            {
                _features = _featureClient.GetFeatures();
            }
            catch
            {
                nextTimeout = _timeoutAfterFailedAttempt;
            }
            finally
            {
                // Both due time and period are set, so the timer keeps firing at that interval
                // until the next callback changes it again.
                _refreshTimer.Change(nextTimeout, nextTimeout);
            }
        }

        private Task RefreshCacheOnLicenseChange(object sender, FeaturesChangedEventArgs args)
        {
            _log.VerboseFormat("Attempting to refresh feature client cache. (reason: license change)");
            try
            {
                _features = _featureClient.GetFeatures();
            }
            catch
            {
                // A failed event refresh replaces the pending schedule with a one-minute retry,
                // while a success leaves the timer schedule unchanged.
                _refreshTimer.Change(_timeoutAfterFailedAttempt, _timeoutAfterFailedAttempt);
            }
            return Task.CompletedTask;
        }

        public bool TryGetFeatures(out IReadOnlySet<string> features)
        {
            features = _features;
            return _features != null;
        }

        public void Dispose()
        {
            _refreshTimer.Dispose();
            _featuresChangedNotifier.FeaturesChanged -= RefreshCacheOnLicenseChange;
        }
    }
}
