/*
 * Adds Castle Windsor registrations and reports whether a type is already registered.
 */
using System;
using Castle.MicroKernel.Registration;

namespace ValteMex.DepInjectedClassWalker.Interfaces
{
    public interface IRegister
    {
        void Register(params IRegistration[] registrations);
        bool IsRegistered(Type type);
    }
}
