/*
 * Sorts finished jobs newest first, because it compares y's LastExecution against x's, reversing
 * ascending order.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace ValteMex.Orion.Core.Common
{
    class FinishedJobInfoComparerV2 : Comparer<ValteMex.JobEngine.FinishedJobInfo>
    {
        public override int Compare(ValteMex.JobEngine.FinishedJobInfo x, ValteMex.JobEngine.FinishedJobInfo y)
        {
            return DateTime.Compare(y.LastExecution, x.LastExecution);
        }
    }
}
