/*
 * Bit flags that can be combined, for example SkipFalconAutoUpdateInCu | BlockSwaAutoUpdate gives
 * 9. A new flag needs the next power of two, 64.
 */
using System;

namespace ValteMex.Administration.Contract.ObjectModel
{
    [Flags]
    public enum DevFlags
    {
        None = 0,
        SkipFalconAutoUpdateInCu = 1,
        SkipActiveDiagnosticsUpdate = 2,
        DisableVersioningBlockers = 4,
        BlockSwaAutoUpdate = 8,
        IgnoreCompatibilityCheck = 16,
        AllowNonSecureConnectionForSwis = 32
    }
}
