/*
 * Fluent switch over an input. Cases are added by input predicate, by context predicate or by an
 * ICase class for the same input type, a default can be set, and GetResult produces the final
 * value.
 */
using System;

namespace ValteMex.Orion.TopologyDiagnostics.SwitchBuilder
{
    public interface ISwitchBuilder<TInput, TResult>
    {
        ISwitchBuilder<TInput, TResult> UseServiceProvider(IServiceProvider serviceProvider);
        ISwitchActionBuilder<TInput, TResult> Case(Predicate<TInput> predicate);
        ISwitchActionBuilder<TInput, TResult> Case(Predicate<SwitchContext<TInput, TResult>> predicate);
        ISwitchActionBuilder<TInput, TResult> Case<TCase>() where TCase : class, ICase<TInput>;
        ISwitchActionBuilder<TInput, TResult> Default();
        TResult GetResult();
    }
}
