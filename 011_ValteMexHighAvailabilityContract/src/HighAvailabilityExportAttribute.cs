/*
 * Class-only attribute that records a Type, passed to its constructor and readable afterwards but
 * not settable from outside.
 */
using System;

namespace ValteMex.HighAvailability.Contract
{ 
    [AttributeUsage(AttributeTargets.Class)]
    public class HighAvailabilityExportAttribute : Attribute
    {
        public HighAvailabilityExportAttribute(Type type)
        {
            Type = type;
        }

        public Type Type { get; private set; }
    }
}
