/*
 * Provides the case-insensitive, invariant-culture comparer that the mapping classes use for
 * column and property names.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Orion.LogMgmt.Common.Utility
{
    public class DataMapperBase
    {
        public static readonly IEqualityComparer<string> Comparer = StringComparer.InvariantCultureIgnoreCase;
    }
}
