/*
 * Base for typed settings classes. The constructor finds the public instance fields and properties
 * marked with SettingAttribute and keys each by prefix plus member name. It then registers the
 * instance with the SettingsManager singleton, which applies the current settings at once. On each
 * later reload, the manager calls Apply, which converts stored strings to member types. Apply
 * writes only differing values and returns the changed keys so that SettingsChanged can be raised.
 * Derived field initializers run before this constructor and are overwritten by the first Apply,
 * while derived constructor bodies run after it and can overwrite applied values.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace ValteMex.Settings
{
    public abstract class SettingsBase
    {
        /// <summary>
        /// Keys are matched against the settings map through that map's own comparer in Apply.
        /// </summary>
        private readonly Dictionary<string, SettingHandler> _accessors = new Dictionary<string, SettingHandler>();

        protected SettingsBase()
        {
            var classType = GetType();
            // Example: type My.App.PollerSettings with member Timeout gives key
            // My.App.PollerSettings.Timeout; with [SettingGroup("Poller")] it becomes
            // Poller.Timeout.
            var prefix = classType.FullName;

            var settingGroupAttribute = classType.GetCustomAttribute<SettingGroupAttribute>();
            if (settingGroupAttribute != null)
            {
                prefix = settingGroupAttribute.Name;
            }

            // Static, non-public and unmarked members are ignored; inherited public members are
            // included and keyed with the runtime type's prefix.
            foreach (var field in classType.GetFields(BindingFlags.Instance | BindingFlags.Public)
                .Where(f => f.IsDefined(typeof(SettingAttribute))))
            {
                _accessors.Add(prefix + "." + field.Name, new FieldSettingHandler(field));
            }

            foreach (var property in classType.GetProperties(BindingFlags.Instance | BindingFlags.Public)
                .Where(f => f.IsDefined(typeof(SettingAttribute))))
            {
                _accessors.Add(prefix + "." + property.Name, new PropertySettingHandler(property));
            }

            // Kept last so that every accessor exists when the manager applies settings during
            // registration.
            SettingsManager.Instance.AddInstance(this);
        }

        public event EventHandler<SettingsChangedEventArgs> SettingsChanged;

        internal void OnSettingsChanged(SettingsChangedEventArgs e)
        {
            SettingsChanged?.Invoke(this, e);
        }

        /// <summary>
        /// For every accessor, this picks the stored string or the attribute default and converts
        /// it to the member type. It assigns the result when it differs from the current value by
        /// Equals and returns the keys of the assigned members.
        /// </summary>
        internal List<string> Apply(Dictionary<string, string> settings)
        {
            var changed = new List<string>();
            foreach (var pair in _accessors)
            {
                var defaultValue = GetDefaultValue(pair.Value.MemberInfo);
                // A missing key uses the attribute's Default object, which may already have the
                // member's type and then passes through Convert unchanged.
                var newStrValue = settings.TryGetValue(pair.Key, out var setting) ? setting : defaultValue;

                object newValue;
                try
                {
                    newValue = TypeHelper.Convert(newStrValue, pair.Value.SettingType);
                }
                catch (Exception ex) when (ex is FormatException || ex is OverflowException || ex is InvalidCastException || ex is ArgumentException)
                {
                    Trace.TraceError($"Failed to convert provided value - '{newStrValue}' to '{pair.Value.SettingType}' type." +
                        $" Rolling back to default value - '{defaultValue}'.");
                    // This conversion is outside the catch, so a Default that cannot be converted
                    // throws out of Apply.
                    newValue = TypeHelper.Convert(defaultValue, pair.Value.SettingType);
                }

                var oldValue = pair.Value.GetValue(this);
                // A null current value always counts as changed; for example, a string member with
                // a null default is listed on every call.
                if (oldValue == null || !oldValue.Equals(newValue))
                {
                    changed.Add(pair.Key);
                    pair.Value.SetValue(this, newValue);
                }
            }

            return changed;
        }

        private object GetDefaultValue(MemberInfo field)
        {
            // Never null here, since accessors exist only for members marked with
            // SettingAttribute.
            var attribute = (SettingAttribute) Attribute.GetCustomAttribute(field, typeof(SettingAttribute));
            return attribute.Default;
        }


        /// <summary>
        /// Hides whether a member is a field or a property, so Apply treats both the same way.
        /// </summary>
        private abstract class SettingHandler
        {
            public abstract MemberInfo MemberInfo { get; }
            public abstract Type SettingType { get; }
            public abstract object GetValue(object instance);
            public abstract void SetValue(object instance, object value);
        }

        private class FieldSettingHandler : SettingHandler
        {
            private readonly FieldInfo _field;

            public FieldSettingHandler(FieldInfo field)
            {
                _field = field;
            }

            public override MemberInfo MemberInfo => _field;

            public override Type SettingType => _field.FieldType;

            public override object GetValue(object instance)
            {
                return _field.GetValue(instance);
            }

            public override void SetValue(object instance, object value)
            {
                _field.SetValue(instance, value);
            }
        }

        private class PropertySettingHandler : SettingHandler
        {
            private readonly PropertyInfo _property;

            public PropertySettingHandler(PropertyInfo property)
            {
                _property = property;
            }

            public override MemberInfo MemberInfo => _property;

            public override Type SettingType => _property.PropertyType;

            public override object GetValue(object instance)
            {
                return _property.GetValue(instance);
            }

            public override void SetValue(object instance, object value)
            {
                _property.SetValue(instance, value);
            }
        }
    }
}
