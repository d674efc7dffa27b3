/*
 * Tracks how long a request took, optionally with a Stopwatch, and how many times it was
 * restarted. Restart begins a new attempt and Stop records the elapsed ticks, while the two
 * negative constants mark a result with no response or no measurement.
 */
using System;
using System.Diagnostics;

namespace ValteMex.Net.SNMP
{
    internal class RequestDuration
    {
        public const long NO_RESPONSE = -1;
        public const long NOT_MEASURED = -2;
        private long ticks;
        private readonly Stopwatch timer;
        private bool ticksExplicitlySet = false;

        public RequestDuration(bool measureDuration)
        {
            if (measureDuration)
                this.timer = new Stopwatch();
            this.ticks = NOT_MEASURED;
        }

        public RequestDuration(RequestDuration duration)
        {
            // The copy gets a fresh, stopped Stopwatch rather than the source's timer, so only the
            // recorded ticks, the explicit-set flag and the restart count carry over.
            if(duration.MeasuringEnabled)
                this.timer = new Stopwatch();
            this.ticks = duration.ticks;
            this.ticksExplicitlySet = duration.ticksExplicitlySet;
            this.RestartedCount = duration.RestartedCount;
        }

        public bool MeasuringEnabled => timer != null;
        
        /// <summary>
        /// Reading throws when there is no timer unless a value was assigned through the setter.
        /// With a timer it returns NOT_MEASURED until Restart, then NO_RESPONSE until Stop.
        /// </summary>
        public long Ticks { get
            {
                if (!this.MeasuringEnabled && !ticksExplicitlySet)
                    throw new InvalidOperationException("Duration measuring wasn't enabled.");
                return ticks;
            }
            set
            {
                ticksExplicitlySet = true;
                ticks = value;
            }
        }

        public int RestartedCount { get; private set;}

        public void Restart()
        {
            this.ticks = NO_RESPONSE;
            this.RestartedCount++;

            if(MeasuringEnabled)
            {
                this.timer.Reset();
                this.timer.Start();
            }
        }

        public void Stop()
        {
            if(MeasuringEnabled)
            {
                timer.Stop();
                ticks = timer.Elapsed.Ticks;
            }
        }
    }
}
