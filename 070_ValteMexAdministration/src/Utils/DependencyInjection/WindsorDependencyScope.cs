/*
 * A Web API dependency scope over a Windsor container. The constructor begins a Windsor scope and
 * Dispose ends it, so scoped components resolved in between belong to this object. GetService
 * checks for a registered component first and returns null when there is none, and GetServices
 * returns an array of all matching registrations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http.Dependencies;
using Castle.MicroKernel.Lifestyle;
using Castle.Windsor;

namespace ValteMex.Administration.Utils.DependencyInjection
{
    internal class WindsorDependencyScope : IDependencyScope
    {
        private readonly IWindsorContainer container;
        private readonly IDisposable scope;

        public WindsorDependencyScope(IWindsorContainer container)
        {
            if (container == null)
                throw new ArgumentNullException(nameof (container));

            this.container = container;
            // The scope lives until Dispose, which is the only place it ends.
            this.scope = container.BeginScope();
        }

        public object GetService(Type t)
        {
            return this.container.Kernel.HasComponent(t) ? this.container.Resolve(t) : null;
        }

        public IEnumerable<object> GetServices(Type t)
        {
            return this.container.ResolveAll(t).Cast<object>().ToArray();
        }

        public void Dispose()
        {
            this.scope.Dispose();
        }
    }
}
