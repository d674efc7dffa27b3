/*
 * After a case, Return gives a fixed value or one computed from the context, or Break comes from
 * the inherited interface.
 */
using System;

namespace ValteMex.Orion.TopologyDiagnostics.SwitchBuilder
{
    public interface ISwitchActionBuilder<TInput, TResult> : ISwitchBreakBuilder<TInput, TResult>
    {
        IAggregateSwitchBuilder<TInput, TResult> Return(TResult value);
        IAggregateSwitchBuilder<TInput, TResult> Return(Func<SwitchContext<TInput, TResult>, TResult> delegateFunc);
    }
}
