/*
 * Provides a fluent switch where cases are registered in order, each with an optional action and
 * break flag, and evaluated only when GetResult runs. One builder object plays every interface
 * role, and Return and Break always apply to the most recent Case or Default. All actions write
 * into one shared context, so later cases and context predicates see earlier results.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.DependencyInjection;

namespace ValteMex.Orion.TopologyDiagnostics.SwitchBuilder;

public static class Switch
{
    public static ISwitchBuilder<TInput, TResult> On<TInput, TResult>(TInput input, TResult initialResult = default)
        => new SwitchBuilder<TInput, TResult>(input, initialResult);

    private class SwitchBuilder<TInput, TResult>(TInput input, TResult initialResult = default)
        : IAggregateSwitchBuilder<TInput, TResult>,
            ISwitchBuilder<TInput, TResult>,
            ISwitchBreakBuilder<TInput, TResult>,
            ISwitchActionBuilder<TInput, TResult>
    {
        private readonly List<CaseDefinition<TInput, TResult>> _cases = new();
        /// <summary>
        /// Shared by every action and context predicate; starts with the caller's initial result.
        /// </summary>
        private readonly SwitchContext<TInput, TResult> _context = new(input) { Result = initialResult };
        private CaseDefinition<TInput, TResult> _default;
        /// <summary>
        /// Target of Return and Break; null until the first Case or Default, so calling either
        /// earlier throws.
        /// </summary>
        private CaseDefinition<TInput, TResult> _current;
        private IServiceProvider _serviceProvider;

        public ISwitchBuilder<TInput, TResult> UseServiceProvider(IServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;
            return this;
        }

        public ISwitchActionBuilder<TInput, TResult> Case(Predicate<TInput> predicate)
            => Case(new PredicateCase<TInput>(predicate));

        public ISwitchActionBuilder<TInput, TResult> Case(Predicate<SwitchContext<TInput, TResult>> predicate)
            => Case(new PredicateCase<TInput, TResult>(predicate, _context));

        /// <summary>
        /// The case object is built right away from the stored provider, so UseServiceProvider has
        /// to be called first.
        /// </summary>
        public ISwitchActionBuilder<TInput, TResult> Case<TCase>() where TCase : class, ICase<TInput>
            => Case(ActivatorUtilities.CreateInstance<TCase>(_serviceProvider));

        private ISwitchActionBuilder<TInput, TResult> Case(ICase<TInput> caseInstance)
        {
            if (caseInstance == null)
            {
                throw new ArgumentNullException(nameof(caseInstance));
            }

            _current = new()
            {
                Case = caseInstance,
            };
            _cases.Add(_current);
            return this;
        }

        /// <summary>
        /// Kept out of the list and replaced on a second call, so only the last Default counts and
        /// it runs after every case.
        /// </summary>
        public ISwitchActionBuilder<TInput, TResult> Default()
        {
            _default = new()
            {
                IsDefault = true
            };
            _current = _default;
            return this;
        }

        /// <summary>
        /// Captures one value, so each run assigns that same instance, replacing any earlier
        /// result.
        /// </summary>
        public IAggregateSwitchBuilder<TInput, TResult> Return(TResult value)
        {
            _current.Action = context => context.Result = value;
            return this;
        }

        public IAggregateSwitchBuilder<TInput, TResult> Return(Func<SwitchContext<TInput, TResult>, TResult> delegateFunc)
        {
            _current.Action = context => context.Result = delegateFunc(context);
            return this;
        }

        public ISwitchBuilder<TInput, TResult> Break()
        {
            _current.ShouldBreak = true;
            return this;
        }

        /// <summary>
        /// Appends the default to the list on each call, then evaluates and returns the context's
        /// final result.
        /// </summary>
        public TResult GetResult()
        {
            if (_default != null)
            {
                _cases.Add(_default);
            }

            SwitchEngine.Run(_cases, _context);

            return _context.Result;
        }
    }
}

public class SwitchContext<TInput, TResult>(TInput input)
{
    public TInput Input { get; } = input;
    public TResult Result { get; set; }
}

public static class SwitchEngine
{
    /// <summary>
    /// Walks cases in order: a match runs its action and continues unless it breaks, and reaching
    /// the default runs it and stops; a case without an action only tests and may break.
    /// </summary>
    public static void Run<TInput, TResult>(IEnumerable<CaseDefinition<TInput, TResult>> caseDefinitions, SwitchContext<TInput, TResult> context)
    {
        foreach (CaseDefinition<TInput, TResult> caseDefinition in caseDefinitions)
        {
            if (caseDefinition.IsDefault)
            {
                caseDefinition.Action?.Invoke(context);
                return;
            }

            if (caseDefinition.Case.Evaluate(context.Input))
            {
                caseDefinition.Action?.Invoke(context);

                if (caseDefinition.ShouldBreak)
                    break;
            }
        }
    }
}
