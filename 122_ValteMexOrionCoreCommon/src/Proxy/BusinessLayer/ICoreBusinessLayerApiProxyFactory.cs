/*
 * Creates an IApiProxy to the core business layer for a given engine ID and transfer mode, with a
 * fallbackToAny flag and, in the second overload, a send timeout.
 */
using System;

using ValteMex.ApiProxyFactory;
using ValteMex.Orion.Core.Common.Enums;

namespace ValteMex.Orion.Core.Common.Proxy.BusinessLayer
{
	public interface ICoreBusinessLayerApiProxyFactory
	{
		IApiProxy<ICoreBusinessLayer> Create(int engineId, TransferModeEnum transferMode, bool fallbackToAny);

		IApiProxy<ICoreBusinessLayer> Create(int engineId, TransferModeEnum transferMode, bool fallbackToAny, TimeSpan sendTimeout);
	}
}
