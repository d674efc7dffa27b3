/*
 * Adapts a typed GetValue to the untyped IValueResolver by boxing the result; a nullable with no
 * value boxes to null, which the property setter then receives.
 */
using System.Collections.Generic;

namespace ValteMex.Administration.Common.Options.ValueResolvers
{
    public abstract class ValueResolverBase<T> : IValueResolver
    {
        protected abstract T GetValue(string optionName, IDictionary<string, string> options);

        public object ResolveValue(string optionName, IDictionary<string, string> options)
        {
            return GetValue(optionName, options);
        }
    }
}
