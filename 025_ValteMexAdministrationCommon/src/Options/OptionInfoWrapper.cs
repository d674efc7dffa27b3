/*
 * An immutable holder that pairs an option name with the property it binds to, the rule that
 * validates its value and the resolver that produces it. The constructor stores the arguments as
 * given and checks none of them for null.
 */
using System.Reflection;
using ValteMex.Administration.Common.Options.Validation;
using ValteMex.Administration.Common.Options.ValueResolvers;

namespace ValteMex.Administration.Common.Options
{
    public class OptionInfoWrapper
    {
        public string Name { get; }
        public PropertyInfo PropertyInfo { get; }
        public IOptionValidationRule ValidationRule { get; }
        public IValueResolver ValueResolver { get; }

        public OptionInfoWrapper(string name, IOptionValidationRule validationRule, IValueResolver valueResolver, PropertyInfo propertyInfo)
        {
            this.Name = name;
            this.PropertyInfo = propertyInfo;
            this.ValueResolver = valueResolver;
            this.ValidationRule = validationRule;
        }
    }
}
