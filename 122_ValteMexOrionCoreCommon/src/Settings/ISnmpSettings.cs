/*
 * Exposes the SNMP encoding name and raises Changed when the settings change.
 */
using System;
using ValteMex.Settings;

namespace ValteMex.Orion.Core.Common.Settings
{
    public interface ISnmpSettings
    {
        string Encoding { get; }

        event EventHandler<SettingsChangedEventArgs> Changed;
    }
}
