/*
 * Marks a public instance field or property as a setting. SettingsBase registers marked members
 * and falls back to Default when the map lacks the key or the conversion fails.
 */
using System;

namespace ValteMex.Settings
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class SettingAttribute : Attribute
        {
        public SettingAttribute()
        {
        }

        public SettingAttribute(object @default)
        {
            Default = @default;
        }

        public string Description { get; set; }
        public object Default { get; set; }
        public string Name { get; set; }
        public string[] ServiceRestartDependencies { get; set; }
        public bool AllowServerOverride { get; set; }
        public bool Deprecated { get; set; }
        public string Visibility { get; set; }
        }
}
