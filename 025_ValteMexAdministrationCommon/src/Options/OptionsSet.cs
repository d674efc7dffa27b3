/*
 * Binds named string option values onto the properties of an options provider object by
 * reflection, and records which supplied values failed validation or matched no option. The
 * constructor scans the provider's public instance properties for OptionPropertyAttribute. For
 * each alias and for the main name it registers one entry, which pairs a validation rule with a
 * value resolver created through the object activator. SetOptions walks those entries in
 * registration order: it validates supplied values, resolves each property and writes it back onto
 * the provider. It then replaces ValidationResult with the failures plus one result per unknown
 * key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ValteMex.Administration.Common.Options.Validation;
using ValteMex.Administration.Common.Options.ValueResolvers;
using ValteMex.Administration.Contract.Host.Options;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.Common.Options
{
    public class OptionsSet : IOptionsSet
    {
        private readonly IOptionsProvider options;
        private readonly IObjectActivator objectActivator;
        /// <summary>
        /// Holds every alias and non-empty main name, compared ignoring case; GetUnsupportedOptions
        /// reports any supplied key that is not in this set.
        /// </summary>
        private readonly HashSet<string> registeredOptionNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Kept in registration order, with the alias before the main name; one property can have
        /// two entries that share the same rule and resolver instances.
        /// </summary>
        private readonly List<OptionInfoWrapper> registeredOptions = new List<OptionInfoWrapper>();

        /// <summary>
        /// Stays empty until SetOptions runs, and each call replaces it rather than merging with
        /// the previous result.
        /// </summary>
        public ValidationResult ValidationResult { get; private set; } = new ValidationResult();

        public OptionsSet(IOptionsProvider options, IObjectActivator objectActivator)
        {
            Require.NotNull(options);
            Require.NotNull(objectActivator);

            this.objectActivator = objectActivator;
            this.options = options;
            RegisterOptions();
        }

        public void SetOptions()
        {
            // ToList drives Select, so SetOption runs and writes properties for every entry before
            // Where drops the valid results; Union then appends the unknown-key results.
            var results = registeredOptions.Select(SetOption)
                                           .Where(validationResult => !validationResult.IsValid)
                                           .Union(GetUnsupportedOptions())
                                           .ToList();

            ValidationResult = new ValidationResult(results);
        }

        private ValidationRuleResult SetOption(OptionInfoWrapper optionInfo)
        {
            string optionName = optionInfo.Name;
            PropertyInfo propertyToSet = optionInfo.PropertyInfo;

            // An option that was not supplied counts as valid and, unless another name of the same
            // property was supplied, is still resolved, so resolvers must give a default when the key is missing.
            var validationResult = options.Values.ContainsKey(optionName)
                ? Validate(optionInfo, options.Values)
                : new ValidationRuleResult(optionInfo.Name, string.Empty, true);

            // Example with alias a and main name Name: if only Name is supplied, the alias entry
            // skips the write because another name of the property is present, and the Name entry
            // writes. If both are supplied, both write and Name, registered later, wins. If
            // neither is supplied, both resolve a default.
            if (validationResult.IsValid
                && (options.Values.ContainsKey(optionName)
                    || !registeredOptions.Any(other => other.PropertyInfo == propertyToSet && options.Values.ContainsKey(other.Name))))
            {
                SetOptionProperty(optionInfo, propertyToSet);
            }

            return validationResult;
        }

        private ValidationRuleResult Validate(OptionInfoWrapper optionInfo, IDictionary<string, string> optionsValues)
        {
            return optionInfo.ValidationRule.Validate(optionInfo.Name, optionsValues);
        }

        private void SetOptionProperty(OptionInfoWrapper optionInfo, PropertyInfo propertyToSet)
        {
            var value = optionInfo.ValueResolver.ResolveValue(optionInfo.Name, options.Values);
            // Writes onto the same provider instance whose Values are read; the resolver's boxed
            // result must fit the property type or SetValue throws.
            propertyToSet.SetValue(options, value);
        }

        private void RegisterOptions()
        {
            var optionsType = options.GetType();

            // Uses the runtime type, so properties declared on derived provider classes are found
            // too.
            foreach (var propertyInfo in GetPublicProperties(optionsType))
            {
                var optionPropertyAttribute = propertyInfo.GetCustomAttribute<OptionPropertyAttribute>();
                if (optionPropertyAttribute != null)
                {
                    RegisterPropertyOption(optionPropertyAttribute, propertyInfo);
                }
            }
        }

        private IEnumerable<PropertyInfo> GetPublicProperties(Type type)
        {
            return type.GetProperties(BindingFlags.Instance | BindingFlags.Public);
        }

        private void RegisterPropertyOption(OptionPropertyAttribute optionPropertyAttribute, PropertyInfo propertyInfo)
        {
            // Creates one rule and one resolver per property, reused by both its alias entry and
            // its main entry.
            var validationRule = objectActivator.CreateInstance<IOptionValidationRule>(optionPropertyAttribute.ValidatorType);
            var resolver = objectActivator.CreateInstance<IValueResolver>(optionPropertyAttribute.ResolverType);
            if (!string.IsNullOrEmpty(optionPropertyAttribute.OptionName))
            {
                registeredOptionNames.Add(optionPropertyAttribute.OptionName);
            }

            if (!string.IsNullOrEmpty(optionPropertyAttribute.Alias))
            {
                registeredOptionNames.Add(optionPropertyAttribute.Alias);
                var aliasOption = new OptionInfoWrapper(optionPropertyAttribute.Alias, validationRule, resolver, propertyInfo);
                registeredOptions.Add(aliasOption);
            }

            // The main name is added after the alias, unless it is null or empty and an alias stands in for it.
            if (!string.IsNullOrEmpty(optionPropertyAttribute.OptionName) || string.IsNullOrEmpty(optionPropertyAttribute.Alias))
            {
                var option = new OptionInfoWrapper(optionPropertyAttribute.OptionName, validationRule, resolver, propertyInfo);
                registeredOptions.Add(option);
            }
        }

        private IEnumerable<ValidationRuleResult> GetUnsupportedOptions()
        {
            return options.Values.Keys.Where(optionName => !registeredOptionNames.Contains(optionName))
                                      .Select(optionName => new ValidationRuleResult(optionName, "Unknown option.", false));
        }
    }
}
