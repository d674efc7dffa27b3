/*
 * Chooses the preprocessing steps to run for a given select statement and returns them as an
 * ordered sequence.
 */
using System.Collections.Generic;
using ValteMex.Data.SWQL;

namespace ValteMex.Data.Query.Processor
{
    internal interface IPreProcessorPlan
    {
        IEnumerable<IPreProcessorStep> GetSteps(ISelectStatement statement);
    }
}
