using System;
using System.Collections.Generic;

namespace ValteMex.Net.SNMP
{
    // Orders the timeout queue by end time; kept apart from RequestTimeoutData.cs, which stays out
    // of the build because RequestTimeoutData comes from 111's CCommands.cs.
    internal class ComparerTimeoutData : IComparer<RequestTimeoutData>
    {
        public int Compare(RequestTimeoutData x, RequestTimeoutData y) => DateTime.Compare(y.EndTime, x.EndTime);
    }
}
