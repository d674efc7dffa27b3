/*
 * Abstract dependency-injection container that resolves one or all implementations of a service
 * and registers services by implementation type, as a singleton, through a factory method or as a
 * fixed instance. Every operation has a generic form and a Type-based form for types known only at
 * run time. How long resolved objects live is left to the implementation, and Dispose releases the
 * container.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.HighAvailability.Contract
{
    abstract public class IoCContainerBase : IDisposable
    {
        abstract public T Get<T>();

        abstract public object Get(Type serviceType);

        abstract public IEnumerable<T> GetAll<T>();

        abstract public IEnumerable<object> GetAll(Type serviceType);

        abstract public void Bind<TService, TImplementation>() where TImplementation : TService;

        abstract public void Bind(Type service, Type implementation);

        abstract public void BindAsSingleton<TService, TImplementation>() where TImplementation : TService;

        abstract public void BindAsSingleton(Type service, Type implementation);

        abstract public void BindToMethod<TService>(Func<TService> bindFunc);

        abstract public void BindToMethod(Type service, Func<object> bindFunc);

        abstract public void BindToConstant<TService>(TService constant);

        abstract public void BindToConstant(Type service, object constant);

        abstract public void Dispose();
    }
}
