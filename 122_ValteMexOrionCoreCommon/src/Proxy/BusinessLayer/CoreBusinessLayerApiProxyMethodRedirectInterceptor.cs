/*
 * A Castle DynamicProxy interceptor for ICoreBusinessLayer calls. It looks up the invoked method's
 * name in a handler table and, on a match, runs a local handler instead of the proxied call; any
 * other method goes on through Proceed. Dispose disposes the API proxy, while the three dependency
 * methods are served by a short-lived DependencyProxy built with the shared exception delegate.
 */
using System;
using System.Collections.Generic;
using Castle.DynamicProxy;
using ValteMex.ApiProxyFactory;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Common.Proxy.BusinessLayer
{
    internal class CoreBusinessLayerApiProxyMethodRedirectInterceptor : IInterceptor
    {
        private readonly IApiProxy<ICoreBusinessLayer> _apiProxy;
        private readonly HandleBusinessLayerException _exceptionDelegate;
        private readonly IDictionary<string, Action<IInvocation>> _methodRedirectHandlers;

        public CoreBusinessLayerApiProxyMethodRedirectInterceptor(IApiProxy<ICoreBusinessLayer> apiProxy, HandleBusinessLayerException exceptionDelegate)
        {
            _apiProxy = apiProxy;
            _exceptionDelegate = exceptionDelegate;
            // Matching is by name only, ordinal and case-sensitive, so every overload with a
            // listed name takes the same handler, and that handler casts the first argument to its
            // own type.
            _methodRedirectHandlers = new Dictionary<string, Action<IInvocation>>(StringComparer.Ordinal)
            {
                ["Dispose"] = ProcessDispose,
                ["DeleteDependencies"] = ProcessDeleteDependencies,
                ["GetDependency"] = ProcessGetDependency,
                ["UpdateDependency"] = ProcessUpdateDependency,
            };
        }

        public void Intercept(IInvocation invocation)
        {
            var methodName = invocation.Method?.Name;

            // A null method or an unlisted name falls through to Proceed.
            if (!String.IsNullOrEmpty(methodName) && _methodRedirectHandlers.TryGetValue(methodName, out Action<IInvocation> value))
            {
                value(invocation);
            }
            else
            {
                invocation.Proceed();
            }
        }

        private void ProcessDispose(IInvocation invocation)
        {
            // Proceed is not called, so the intercepted target's own Dispose does not run; only
            // the API proxy is disposed.
            _apiProxy.Dispose();
        }

        private void ProcessDeleteDependencies(IInvocation invocation)
        {
            // The cast throws InvalidCastException if the first argument is not a List<int>.
            var dependencyIds = (List<int>)invocation.GetArgumentValue(0);
            using (var proxy = new DependencyProxy(_exceptionDelegate))
            {
                invocation.ReturnValue = proxy.DeleteDependencies(dependencyIds);
            }
        }

        private void ProcessGetDependency(IInvocation invocation)
        {
            var dependencyId = (int) invocation.GetArgumentValue(0);
            using (var proxy = new DependencyProxy(_exceptionDelegate))
            {
                invocation.ReturnValue = proxy.GetDependency(dependencyId);
            }
        }

        private void ProcessUpdateDependency(IInvocation invocation)
        {
            var dependency = (Dependency)invocation.GetArgumentValue(0);
            using (var proxy = new DependencyProxy(_exceptionDelegate))
            {
                proxy.UpdateDependency(dependency);
            }
        }
    }
}
