/*
 * Marks a property as an option and names the resolver type that produces its value, plus an
 * optional option name, validator type and alias.
 */
using System;
using ValteMex.Administration.Common.Options.Validation;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.Common.Options
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public sealed class OptionPropertyAttribute : Attribute
    {
        public string OptionName { get; }

        public Type ValidatorType { get; }

        public Type ResolverType { get; }

        public string Alias { get; }

        public OptionPropertyAttribute(Type resolver, string name = "", Type validator = null, string alias = "")
        {
            Require.NotNull(resolver);
            this.OptionName = name;
            // When no validator is given, AlwaysTrueValidationRule is used, so ValidatorType is
            // never null. An empty name or alias is stored unchanged.
            this.ValidatorType = validator != null ? validator : typeof(AlwaysTrueValidationRule);
            this.ResolverType = resolver;
            this.Alias = alias;
        }
    }
}
