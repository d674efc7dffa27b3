/*
 * Pairs one timestamp with a list of condition result items; the single-item constructor wraps its
 * item in a new one-element list and defers to the list constructor.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Orion.Core.Models.Alerting
{
    public sealed class AlertConditionEvaluateResult
    {
        public DateTime TimeStamp { get; set; }

        public IList<AlertConditionResultItem> Results { get; set; }

        public AlertConditionEvaluateResult(DateTime timeStamp, AlertConditionResultItem result)
            : this(timeStamp, new List<AlertConditionResultItem> {result})
        {
        }

        public AlertConditionEvaluateResult(DateTime timeStamp, IList<AlertConditionResultItem> results)
        {
            // Only a null list is rejected; an empty list or null items pass.
            if (results == null)
            {
                throw new ArgumentNullException("matchingObjects");
            }

            TimeStamp = timeStamp;
            Results = results;
        }
    }
}
