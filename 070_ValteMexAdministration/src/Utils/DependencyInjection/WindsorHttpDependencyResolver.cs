/*
 * The root Web API dependency resolver over a Windsor container. It resolves like
 * WindsorDependencyScope, returning null for unregistered types and an array from GetServices, and
 * BeginScope returns a new WindsorDependencyScope on each call. Dispose does nothing, so disposing
 * the resolver leaves the container untouched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http.Dependencies;
using Castle.Windsor;

namespace ValteMex.Administration.Utils.DependencyInjection
{
    internal sealed class WindsorHttpDependencyResolver : IDependencyResolver, IDependencyScope, IDisposable
    {
        private readonly IWindsorContainer container;

        public WindsorHttpDependencyResolver(IWindsorContainer container)
        {
            if (container == null)
                throw new ArgumentNullException(nameof (container));

            this.container = container;
        }

        public object GetService(Type t)
        {
            return this.container.Kernel.HasComponent(t) ? this.container.Resolve(t) : null;
        }

        public IEnumerable<object> GetServices(Type t)
        {
            return this.container.ResolveAll(t).Cast<object>().ToArray();
        }

        public IDependencyScope BeginScope()
        {
            return new WindsorDependencyScope(this.container);
        }

        public void Dispose()
        {
        }
    }
}
