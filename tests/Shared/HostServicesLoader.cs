using System;
using System.Linq;
using System.Reflection;
using Castle.DynamicProxy;
using Castle.MicroKernel;
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.Resolvers;

namespace Shared
{
    /// <summary>
    /// The services that the hosting program registers beside the installers under test: interface
    /// proxies whose calls return defaults. Services declared in the assemblies under test are not
    /// supplied: their own installers must register them.
    /// </summary>
    internal class HostServicesLoader : ILazyComponentLoader, IInterceptor
    {
        private readonly ProxyGenerator generator = new ProxyGenerator();
        private readonly Assembly[] underTest;

        public HostServicesLoader(Assembly[] underTest) => this.underTest = underTest;

        public IRegistration Load(string name, Type service, Arguments arguments) =>
            service.IsInterface && service.Namespace.StartsWith("ValteMex") && !underTest.Contains(service.Assembly)
                ? Component.For(service).Instance(generator.CreateInterfaceProxyWithoutTarget(service, this))
                : null;

        public void Intercept(IInvocation invocation) =>
            invocation.ReturnValue = invocation.Method.ReturnType.IsValueType && invocation.Method.ReturnType != typeof(void)
                ? Activator.CreateInstance(invocation.Method.ReturnType)
                : null;
    }
}
