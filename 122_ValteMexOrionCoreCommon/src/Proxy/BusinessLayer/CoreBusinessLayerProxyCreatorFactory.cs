/*
 * Hands out business-layer proxy creators built over the shared CoreBusinessLayerApiProxyFactory
 * instance, optionally with a send timeout. The overloads taking a proxy type are marked obsolete
 * as errors, so calls to them fail to compile; their bodies ignore the type and forward to the
 * matching current overload.
 */
using System;

namespace ValteMex.Orion.Core.Common.Proxy.BusinessLayer
{
    public static class CoreBusinessLayerProxyCreatorFactory
    {
        public static ICoreBusinessLayerProxyCreator GetCreator()
        {
            // Each call builds a new creator; only the factory instance is shared.
            return new CoreBusinessLayerApiProxyCreator(CoreBusinessLayerApiProxyFactory.Instance);
        }

        public static ICoreBusinessLayerProxyCreator GetCreator(TimeSpan sendTimeout)
        {
            return new CoreBusinessLayerApiProxyCreator(CoreBusinessLayerApiProxyFactory.Instance, sendTimeout);
        }

        [Obsolete("Please use method GetCreator(TimeSpan sendTimeout). CoreBusinessLayerProxyType is deprecated and has no more any effect. Obsolete since Core 2018.2, expected to be removed in Core 2020.2", true)]
        public static ICoreBusinessLayerProxyCreator GetCreator(CoreBusinessLayerProxyType proxyType, TimeSpan sendTimeout)
        {
            return GetCreator(sendTimeout);
        }

        [Obsolete("Please use method GetCreator(). CoreBusinessLayerProxyType is deprecated and has no more any effect. Obsolete since Core 2018.2, expected to be removed in Core 2020.2", true)]
        public static ICoreBusinessLayerProxyCreator GetCreator(CoreBusinessLayerProxyType proxyType)
        {
            return GetCreator();
        }
    }
}
