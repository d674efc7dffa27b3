/*
 * Adapts System.Threading.Timer to ITimer, with a factory that hands out such timers through
 * ITimerFactory. Each member forwards directly to the inner timer, which starts counting dueTime
 * as soon as it is constructed.
 */
namespace ValteMex.Common.Timers
{
    using System;
    using System.Threading;

    public class ThreadingTimer : ITimer
    {
        private readonly Timer _innerTimer;

        public ThreadingTimer(TimerCallback callback, object state, TimeSpan dueTime, TimeSpan period)
        {
            _innerTimer = new Timer(callback, state, dueTime, period);
        }

        public void Change(TimeSpan dueTime, TimeSpan period)
        {
            _innerTimer.Change(dueTime, period);
        }

        /// <summary>
        /// Stops future callbacks.
        /// </summary>
        public void Dispose()
        {
            _innerTimer.Dispose();
        }
    }

    public class ThreadingTimerFactory : ITimerFactory
    {
        public ITimer CreateTimer(TimerCallback callback, object state, TimeSpan dueTime, TimeSpan period)
        {
            return new ThreadingTimer(callback, state, dueTime, period);
        }
    }
}
