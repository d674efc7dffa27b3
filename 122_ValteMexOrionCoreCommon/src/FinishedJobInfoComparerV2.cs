/*
 * Orders finished job records newest first by their last execution time.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Orion.Core.Common
{   
    internal class FinishedJobInfoComparerV2 : System.Collections.Generic.Comparer<ValteMex.JobEngine.FinishedJobInfo>
    {
        public override int Compare(ValteMex.JobEngine.FinishedJobInfo x, ValteMex.JobEngine.FinishedJobInfo y)
        {
            // The arguments are swapped so that a later LastExecution sorts before an earlier one.
            return System.DateTime.Compare(y.LastExecution, x.LastExecution);
        }
    }
}
