/*
 * Declares a resolver that turns one named option from the string dictionary into an object value.
 */
using System.Collections.Generic;

namespace ValteMex.Administration.Common.Options.ValueResolvers
{
    public interface IValueResolver
    {
        object ResolveValue(string optionName, IDictionary<string, string> options);
    }
}
