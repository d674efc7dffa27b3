/*
 * Replaces the full type name as the key prefix that SettingsBase puts before each member name; a
 * null name throws.
 */
using System;

namespace ValteMex.Settings
{
    [AttributeUsage(AttributeTargets.Class)]
    public class SettingGroupAttribute : Attribute
    {
        public string Name { get; set; }
        public SettingGroupAttribute(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            Name = name;
        }
    }
}
