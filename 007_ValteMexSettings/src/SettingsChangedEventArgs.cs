/*
 * Carries the names changed by one apply; lookups ignore case, so Contains("a.b") matches "A.B".
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Settings
{
    public class SettingsChangedEventArgs : EventArgs
    {
        public SettingsChangedEventArgs(IEnumerable<string> changedSettingNames)
        {
            ChangedSettingNames = new HashSet<string>(changedSettingNames, StringComparer.OrdinalIgnoreCase);
        }

        public ISet<string> ChangedSettingNames { get; }
    }
}
