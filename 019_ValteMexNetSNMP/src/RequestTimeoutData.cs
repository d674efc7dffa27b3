/*
 * Pairs a request ID with its deadline; the comparer swaps its arguments, so later EndTime values
 * sort first.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Net.SNMP
{
    internal class RequestTimeoutData
    {
        public uint ID;
        public DateTime EndTime;
    }

    internal class ComparerTimeoutData : IComparer<RequestTimeoutData>
    {
        public int Compare(RequestTimeoutData x, RequestTimeoutData y) => DateTime.Compare(y.EndTime, x.EndTime);
    }
}
