using System;

namespace ValteMex.Administration.Common.OIP
{
    public interface IOipTimer
    {
        /// <summary>
        /// Start timer without sending the event
        /// </summary>
        void Start();

        /// <summary>
        /// Stop timer and send the event
        /// </summary>
        void Stop(string name, string message, bool operationSucceeded = true);

        /// <summary>
        /// Gives the time elapsed since Start.
        /// </summary>
        TimeSpan GetElapsedTime();
    }
}
