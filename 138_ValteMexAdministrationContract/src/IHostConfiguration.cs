/*
 * Host-wide settings that other components read, such as the host name, app version, current
 * culture and auto-update state. Some members are settable, so their values can change at run
 * time.
 */
using System;
using System.Globalization;

namespace ValteMex.Administration.Contract
{
    public interface IHostConfiguration
    {
        string HostName { get; }
        Version AppVersion { get; }
        bool DebugI18n { get; }
        string PortShareAddress { get; }
        CultureInfo CurrentCultureInfo { get; set; }
        bool HasInternetConnection { get; set; }
        bool ShowOipEmailPrompt { get; set; }
        bool IsOipChecked { get; set; }
        bool IsOipVisible { get; set; }
        IAutoUpdateInfo AutoUpdate { get; }
        bool IsAdministrationService { get; set; }
        DateTime GlobalDateTime { get; set; }
    }
}
