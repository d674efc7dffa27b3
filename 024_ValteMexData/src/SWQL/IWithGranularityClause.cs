/*
 * WITH clause that carries a time granularity as a TimeSpan.
 */
using System;

namespace ValteMex.Data.SWQL
{
    public interface IWithGranularityClause : IWithClause
    {
        TimeSpan Granularity { get; }
    }
}
