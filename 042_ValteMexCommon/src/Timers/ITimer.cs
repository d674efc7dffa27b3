namespace ValteMex.Common.Timers
{
    using System;
    using System.Threading;

    public interface ITimer : IDisposable
    {
        void Change(TimeSpan dueTime, TimeSpan period);
    }

    public interface ITimerFactory
    {
        ITimer CreateTimer(TimerCallback callback, object state, TimeSpan dueTime, TimeSpan period);
    }
}
