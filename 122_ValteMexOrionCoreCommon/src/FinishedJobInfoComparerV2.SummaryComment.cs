/*
 * Sorts finished jobs newest first, because the arguments are swapped so a later LastExecution
 * comes before an earlier one.
 */
using System;
using System.Collections.Generic;
using ValteMex.JobEngine;

namespace ValteMex.Orion.Core.Common
{
    class FinishedJobInfoComparerV2 : Comparer<FinishedJobInfo>
    {
        public override int Compare(FinishedJobInfo x, FinishedJobInfo y)
        {
            return DateTime.Compare(y.LastExecution, x.LastExecution);
        }
    }
}
