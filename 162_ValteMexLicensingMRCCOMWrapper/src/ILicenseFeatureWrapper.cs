/*
 * Exposes to COM, under a fixed GUID, a read-only pairing of a string key with an unsigned 64-bit
 * value.
 */
using System;

namespace ValteMex.Licensing.MRC.COMWrapper
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("FFCCBAC9-1F2B-4de9-8B46-30251C781144")]
    public interface ILicenseFeatureWrapper
    {
        string Key { get; }
        UInt64 Value { get; }
    }
}
