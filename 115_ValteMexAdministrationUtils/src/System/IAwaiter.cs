/*
 * Abstracts timed waits and a delayed retry loop limited by maxTries.
 */
using System;

namespace ValteMex.Administration.Utils.System
{
    public interface IAwaiter
    {
        void Await(TimeSpan timespan);
        void AwaitIfTrueAndRetry(Func<bool> func, TimeSpan delay, int maxTries);
    }
}
