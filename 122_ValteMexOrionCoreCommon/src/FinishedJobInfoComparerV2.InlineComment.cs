/*
 * Orders finished jobs newest first by comparing their LastExecution times with the arguments
 * swapped.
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
