/*
 * Contract for deriving one sustained status id from a status history, using warning and critical
 * count and interval thresholds. The second overload takes several such settings at once.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Orion.Core.Common
{
    public interface IStatusEvaluator
    {
        int GetSustainedStatus(List<int> statusesHistory, byte warningCount, byte warningInterval, byte criticalCount, byte criticalInterval, int defaultOutputStatusId = 1, string logIdentifier = null);

        int GetSustainedStatus(List<Tuple<List<int>, byte, byte, byte, byte>> settings, string logIdentifier = null);
    }
}
