/*
 * A Castle interceptor that lets the call run. If the call throws, it passes the exception to an
 * optional callback and then rethrows it unchanged, with its stack trace.
 */
using System;
using Castle.DynamicProxy;

namespace ValteMex.Orion.Core.Common.Proxy.BusinessLayer
{
	internal class CoreBusinessLayerApiProxyExceptionHandlerInterceptor : IInterceptor
	{
		private readonly HandleBusinessLayerException _exceptionDelegate;

		public CoreBusinessLayerApiProxyExceptionHandlerInterceptor(HandleBusinessLayerException exceptionDelegate)
		{
			_exceptionDelegate = exceptionDelegate;
		}

		public void Intercept(IInvocation invocation)
		{
			try
			{
				invocation.Proceed();
			}
			catch (Exception ex)
			{
				// If the callback itself throws, its exception replaces the original one.
				_exceptionDelegate?.Invoke(ex);

				throw;
			}
		}
	}
}
