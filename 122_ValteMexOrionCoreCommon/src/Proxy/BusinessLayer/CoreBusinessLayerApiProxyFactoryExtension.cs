/*
 * Shorthand overloads for ICoreBusinessLayerApiProxyFactory that fill in defaults and call one of
 * its two Create methods. Overloads without an engine pass 0 with fallbackToAny true, so with
 * CoreBusinessLayerApiProxyFactory they try the local engine and then the primary. Overloads that
 * take an engine default fallbackToAny to false. The transfer mode defaults to Buffered.
 */
using System;
using ValteMex.ApiProxyFactory;
using ValteMex.Orion.Core.Common.Enums;

namespace ValteMex.Orion.Core.Common.Proxy.BusinessLayer
{
	internal static class CoreBusinessLayerApiProxyFactoryExtension
	{
		public static IApiProxy<ICoreBusinessLayer> Create(this ICoreBusinessLayerApiProxyFactory factory)
		{
			// Extension methods can be called on a null reference, so this check raises
			// ArgumentNullException rather than a NullReferenceException deeper in the call.
			if (factory == null)
			{
				throw new ArgumentNullException("factory");
			}

			return factory.Create(0, TransferModeEnum.Buffered, true);
		}

		public static IApiProxy<ICoreBusinessLayer> Create(this ICoreBusinessLayerApiProxyFactory factory, int engineId)
		{
			if (factory == null)
			{
				throw new ArgumentNullException("factory");
			}

			// Without fallback only one engine is tried: the given one, or, if engineId is 0, the
			// first non-zero of the local and primary ids.
			return factory.Create(engineId, TransferModeEnum.Buffered, false);
		}

		public static IApiProxy<ICoreBusinessLayer> Create(this ICoreBusinessLayerApiProxyFactory factory, TransferModeEnum transferMode)
		{
			if (factory == null)
			{
				throw new ArgumentNullException("factory");
			}

			return factory.Create(0, transferMode, true);
		}

		public static IApiProxy<ICoreBusinessLayer> Create(this ICoreBusinessLayerApiProxyFactory factory, TimeSpan sendTimeout)
		{
			if (factory == null)
			{
				throw new ArgumentNullException("factory");
			}

			// Same defaults as the parameterless overload, but the send timeout overrides the
			// binding's SendTimeout.
			return factory.Create(0, TransferModeEnum.Buffered, true, sendTimeout);
		}

		public static IApiProxy<ICoreBusinessLayer> Create(this ICoreBusinessLayerApiProxyFactory factory, int engineId, bool fallbackToAny)
		{
			if (factory == null)
			{
				throw new ArgumentNullException("factory");
			}

			return factory.Create(engineId, TransferModeEnum.Buffered, fallbackToAny);
		}

		public static IApiProxy<ICoreBusinessLayer> Create(this ICoreBusinessLayerApiProxyFactory factory, int engineId, TransferModeEnum transferMode)
		{
			if (factory == null)
			{
				throw new ArgumentNullException("factory");
			}

			return factory.Create(engineId, transferMode, false);
		}
	}
}
