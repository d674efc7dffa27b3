/*
 * Copies into the provider's values each application setting whose key matches an option name
 * constant. Reflection collects the public static, non-readonly string or enum fields of
 * OptionNames and reads each constant's value as a key.
 */
using System.Configuration;
using System.Linq;
using System.Reflection;

namespace ValteMex.Administration.Common.Options
{
    public class AppConfigOptions : OptionsProviderBase
    {
        public AppConfigOptions()
        {
            foreach (var fieldName in typeof(OptionNames).GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy).Where((field) => !field.IsInitOnly && (field.FieldType == typeof(string) || field.FieldType.IsSubclassOf(typeof(System.Enum)))).Select((field) => (string)field.GetRawConstantValue()).ToArray())
            {
                this.SetValueIfExistsInAppSettings(fieldName);
            }
        }

        private void SetValueIfExistsInAppSettings(string optionName)
        {
            // A key missing from appSettings leaves the option unset; it is not stored as null.
            if (ConfigurationManager.AppSettings.AllKeys.Contains(optionName))
            {
                this.Values[optionName] = ConfigurationManager.AppSettings[optionName];
            }
        }
    }
}
