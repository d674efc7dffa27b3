/*
 * Extends the shared settings with a TimeSpan interval for license checks.
 */
using System;

namespace ValteMex.Orion.LogMgmt.Common.Utility
{
    public interface ICommonSettings : ValteMex.Orion.LogMgmt.Shared.Utility.ISharedSettings
    {
        TimeSpan CheckLicenseInterval { get; }
    }
}
