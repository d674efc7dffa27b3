/*
 * Base for resolvers that parse an option into the enum T, ignoring case, and fall back to
 * GetDefaultValue when the key is missing or the text does not parse.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Administration.Common.Options.ValueResolvers
{
    internal abstract class EnumValueResolver<T> : IValueResolver
        where T : struct, IConvertible
    {
        public object ResolveValue(string optionName, IDictionary<string, string> options)
        {
            options.TryGetValue(optionName, out var enumOption);

            if (Enum.TryParse(enumOption, true, out T value))
            {
                return value;
            }

            return GetDefaultValue();
        }

        protected virtual T? GetDefaultValue()
        {
            // default(T) is the enum's zero value; an override that returns null makes the
            // property receive null.
            return default(T);
        }

        protected EnumValueResolver()
        {
            // The struct and IConvertible constraints also admit types such as int, so non-enum
            // types are rejected here with ArgumentException.
            if (!typeof(T).IsEnum)
            {
                throw new ArgumentException($"Type of {typeof(T)} must be enumerated type");
            }
        }
    }
}
