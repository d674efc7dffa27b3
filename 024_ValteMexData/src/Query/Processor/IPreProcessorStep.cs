/*
 * One rewrite pass over a concrete SelectStatement. Process returns the statement to hand on, so
 * callers must keep its result rather than the input.
 */
using ValteMex.Data.SWQL.AST;

namespace ValteMex.Data.Query.Processor
{
    internal interface IPreProcessorStep
    {
        void CheckPreConditions(SelectStatement processedStatement);
        SelectStatement Process(SelectStatement statement, PreProcessorState state);
        void CheckPostConditions(SelectStatement processedStatement);
    }
}
