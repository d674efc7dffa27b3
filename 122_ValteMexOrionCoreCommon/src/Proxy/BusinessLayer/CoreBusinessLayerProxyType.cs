/*
 * Obsolete with error set to true, so any reference to this enum or either of its values fails to
 * compile.
 */
using System;

namespace ValteMex.Orion.Core.Common.Proxy.BusinessLayer
{
    [Obsolete(
        "Please use methods without parameter of this type as it has no more any effect. We now use single implementation based on IApiProxy<ICoreBusinessLayer>. Obsolete since Core 2018.2, expected to be removed in Core 2020.2",
        true)]
    public enum CoreBusinessLayerProxyType
    {
        Cached,
        Pool
    }
}
