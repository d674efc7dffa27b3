/*
 * Gives the current time and a way to sleep for a given span.
 */
using System;

namespace ValteMex.HighAvailability.Contract
{
    public interface IDateTimeProvider
    {
        DateTime Now { get; }

        void Sleep(TimeSpan sleepTime);
    }
}
