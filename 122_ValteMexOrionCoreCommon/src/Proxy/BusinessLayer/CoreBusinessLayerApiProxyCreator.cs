/*
 * Builds ICoreBusinessLayer clients. Every public Create overload fills in defaults (engine 0, no
 * fallback, Buffered transfer) and calls CreateProxy, which asks the factory for a connected
 * IApiProxy and passes the send timeout when one was given. WrapProxy then puts a Castle dynamic
 * proxy around the proxy's Api. Each call goes through the method-redirect interceptor first and
 * then through the exception-handler interceptor, which reports failures to the caller's delegate.
 */
using System;
using ValteMex.Orion.Core.Common.Enums;
using Castle.DynamicProxy;
using ProxyGenerator = Castle.DynamicProxy.ProxyGenerator;
using ValteMex.ApiProxyFactory;
using System.ServiceModel.Channels;

namespace ValteMex.Orion.Core.Common.Proxy.BusinessLayer
{
	internal class CoreBusinessLayerApiProxyCreator : ICoreBusinessLayerProxyCreator
	{
		private static readonly ProxyGenerator ProxyGenerator = new ProxyGenerator(true);

		private readonly ICoreBusinessLayerApiProxyFactory _factory;
		/// <summary>
		/// Stays null with the one-argument constructor. In that case the factory overloads without
		/// a timeout are used, and the binding's own SendTimeout applies.
		/// </summary>
		private readonly TimeSpan? _sendTimeout;

		public CoreBusinessLayerApiProxyCreator(ICoreBusinessLayerApiProxyFactory factory)
		{
			_factory = factory;
		}

		public CoreBusinessLayerApiProxyCreator(ICoreBusinessLayerApiProxyFactory factory, TimeSpan? sendTimeout)
		{
			_factory = factory;
			_sendTimeout = sendTimeout;
		}

		public ICoreBusinessLayer Create(HandleBusinessLayerException exceptionDelegate)
		{
			// With CoreBusinessLayerApiProxyFactory, engine 0 is filtered out during target
			// selection. With fallbackToAny false, this connects to the first non-zero id, trying
			// the local engine id and then the primary engine id.
			return CreateProxy(exceptionDelegate, 0, false, TransferModeEnum.Buffered);
		}

		public ICoreBusinessLayer Create(HandleBusinessLayerException exceptionDelegate, TransferModeEnum transferMode)
		{
			return CreateProxy(exceptionDelegate, 0, false, transferMode);
		}

		/// <summary>
		/// Use of custom bindings is no more supported
		/// </summary>
		/// <seealso cref="ICoreBusinessLayerBindingProvider"/>
		/// <param name="binding">Ignored, this value will always be overwritten</param>
		/// <param name="exceptionDelegate">Exception delagate</param>
		[Obsolete("Using custom binding always leads to usage of net.tcp network connection, even for BL of local engine. Obsolete since Core 2018.2, expected to be removed in Core 2020.2", true)]
		public ICoreBusinessLayer Create(Binding binding, HandleBusinessLayerException exceptionDelegate)
		{
			var factory = new CoreBusinessLayerApiProxyFactory(binding);
			// These are the extension overloads, which ask for engine 0, Buffered transfer and
			// fallbackToAny true.
			var apiProxy = _sendTimeout.HasValue ? factory.Create(_sendTimeout.Value) : factory.Create();
			return WrapProxy(apiProxy, exceptionDelegate);
		}

		public ICoreBusinessLayer Create(HandleBusinessLayerException exceptionDelegate, int engineId)
		{
			return CreateProxy(exceptionDelegate, engineId, false, TransferModeEnum.Buffered);
		}

		public ICoreBusinessLayer Create(HandleBusinessLayerException exceptionDelegate, int engineId, bool fallbackToAny)
		{
			return CreateProxy(exceptionDelegate, engineId, fallbackToAny, TransferModeEnum.Buffered);
		}

		public ICoreBusinessLayer Create(HandleBusinessLayerException exceptionDelegate, int engineId, bool fallbackToAny, TransferModeEnum transferMode)
		{
			return CreateProxy(exceptionDelegate, engineId, fallbackToAny, transferMode);
		}

		private ICoreBusinessLayer CreateProxy(HandleBusinessLayerException exceptionDelegate, int engineId, bool fallbackToAny, TransferModeEnum transferMode)
		{
			return CreateProxy(_factory, exceptionDelegate, engineId, fallbackToAny, transferMode);
		}

		private ICoreBusinessLayer CreateProxy(ICoreBusinessLayerApiProxyFactory factory, HandleBusinessLayerException exceptionDelegate, int engineId, bool fallbackToAny, TransferModeEnum transferMode)
		{
			var apiProxy = _sendTimeout.HasValue ? factory.Create(engineId, transferMode, fallbackToAny, _sendTimeout.Value) : factory.Create(engineId, transferMode, fallbackToAny);
			return WrapProxy(apiProxy, exceptionDelegate);
		}

		private ICoreBusinessLayer WrapProxy(IApiProxy<ICoreBusinessLayer> apiProxy, HandleBusinessLayerException exceptionDelegate)
		{
			// Castle runs interceptors in the order given. The redirect interceptor sees each call
			// first, and the exception handler sits nearest the target, apiProxy.Api.
			return ProxyGenerator.CreateInterfaceProxyWithTarget(apiProxy.Api,
					new CoreBusinessLayerApiProxyMethodRedirectInterceptor(apiProxy, exceptionDelegate),
					new CoreBusinessLayerApiProxyExceptionHandlerInterceptor(exceptionDelegate)
				);
		}
	}
}
