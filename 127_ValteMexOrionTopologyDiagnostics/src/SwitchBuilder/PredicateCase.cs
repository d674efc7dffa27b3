/*
 * Adapts delegates to ICase: the one-type form tests the switch input, while the two-type form
 * ignores that input and tests the shared switch context, so it sees results written by earlier
 * actions.
 */
using System;

namespace ValteMex.Orion.TopologyDiagnostics.SwitchBuilder;

public class PredicateCase<TInput>(Predicate<TInput> predicate) : ICase<TInput>
{
    private readonly Predicate<TInput> _predicate = predicate ?? throw new ArgumentNullException(nameof(predicate));

    public bool Evaluate(TInput input) => _predicate(input);
}

public class PredicateCase<TInput, TResult>(
    Predicate<SwitchContext<TInput, TResult>> predicate,
    SwitchContext<TInput, TResult> context
) : ICase<TInput>
{
    private readonly Predicate<SwitchContext<TInput, TResult>> _predicate =
        predicate ?? throw new ArgumentNullException(nameof(predicate));

    private readonly SwitchContext<TInput, TResult> _context = context ?? throw new ArgumentNullException(nameof(context));

    public bool Evaluate(TInput input) => _predicate(_context);
}
