/*
 * A first-in-first-out lock. Enter takes an increasing ticket and waits on the monitor until
 * ticketToRide reaches that ticket. Exit advances the counter and wakes every waiter. Exit must
 * run on the thread that called Enter, because it releases the Monitor.
 */
using System.Threading;

namespace ValteMex.Administration.Utils
{
    public sealed class QueuedLock
    {
        private readonly object innerLock = new object();
        private int nextTicket = 0;
        private int ticketToRide = 1;

        public void Enter()
        {
            // Tickets start at 1 because Increment returns the new value, which matches the
            // initial ticketToRide.
            int waitForTicket = Interlocked.Increment(ref nextTicket);
            Monitor.Enter(innerLock);
            while (waitForTicket != ticketToRide)
            {
                Monitor.Wait(innerLock);
            }
        }

        public void Exit()
        {
            Interlocked.Increment(ref ticketToRide);
            Monitor.PulseAll(innerLock);
            Monitor.Exit(innerLock);
        }
    }
}
