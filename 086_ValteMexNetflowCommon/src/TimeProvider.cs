/*
 * Returns the system clock's local and UTC current time through the ITimeProvider interface.
 */
using System;
using ValteMex.Netflow.Common.Interfaces;

namespace ValteMex.Netflow.Common
{
    public class TimeProvider : ITimeProvider
    {
        public DateTime Now => DateTime.Now;

        public DateTime UtcNow => DateTime.UtcNow;
    }
}
