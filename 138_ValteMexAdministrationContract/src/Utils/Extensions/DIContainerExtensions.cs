/*
 * Adds extension methods on the Castle Windsor container and kernel that shorten common
 * registrations: interface to implementation, self-registration, existing instances, assembly
 * scans and overrides. The public methods pick a lifestyle, transient or singleton, and forward to
 * a few private helpers that each build one Component.For registration. The Safe variants first
 * ask the kernel whether any component already serves the type and skip registration if so, so the
 * first registration wins. The Override methods add a uniquely named default, so the new
 * registration wins. InjectProperties works on an already built object, filling its writable
 * public properties from the kernel.
 */
using System;
using System.Reflection;

using Castle.Windsor;
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.Lifestyle;
using Castle.MicroKernel;

namespace ValteMex.Administration.Contract.Utils.Extensions
{
    public static class DiContainerExtensions
    {
        public static void RegisterTransient<TInterface, TImplementation>(this IWindsorContainer container, string name = null)
            where TInterface : class
            where TImplementation : class, TInterface
        {
            // Each resolve of TInterface builds a new TImplementation, and the optional name is
            // passed to Named unchanged.
            Register<TInterface, TImplementation, TransientLifestyleManager>(container, name);
        }

        public static bool SafeRegisterTransient<TInterface, TImplementation>(this IWindsorContainer container, string name = null)
            where TInterface : class
            where TImplementation : class, TInterface
        {
            // Returns true only when it registered; false means some component already serves
            // TInterface and nothing changed, even if that component's implementation differs.
            return SafeRegister<TInterface, TImplementation, TransientLifestyleManager>(container, name);
        }

        public static void RegisterSingleton<TInterface, TImplementation>(this IWindsorContainer container, string name = null)
            where TInterface : class
            where TImplementation : class, TInterface
        {
            // The container creates one TImplementation on first resolve and hands that same
            // object to every later resolve.
            Register<TInterface, TImplementation, SingletonLifestyleManager>(container, name);
        }

        public static void RegisterTransient<TInterface, TImplementation>(this IWindsorContainer container, Dependency dependencies, string name = null)
            where TInterface : class
            where TImplementation : class, TInterface
        {
            // The dependencies object supplies values that the container does not resolve by type,
            // and they are attached through DependsOn.
            Register<TInterface, TImplementation, TransientLifestyleManager>(container, dependencies, name);
        }

        public static void RegisterSingleton<TInterface, TImplementation>(this IWindsorContainer container, Dependency dependencies, string name = null)
            where TInterface : class
            where TImplementation : class, TInterface
        {
            Register<TInterface, TImplementation, SingletonLifestyleManager>(container, dependencies, name);
        }

        public static void RegisterGenericTransient(this IWindsorContainer container, Type interfaceType, Type concreteType)
        {
            // Takes Type objects instead of type arguments, so types known only at run time,
            // including open generic types, can be mapped.
            container.Register(
                Component.For(interfaceType).ImplementedBy(concreteType).LifestyleCustom<TransientLifestyleManager>());
        }

        public static void RegisterInstanceTransient<TInterface>(this IWindsorContainer container, TInterface instance)
            where TInterface : class
        {
            RegisterInstance<TInterface, TransientLifestyleManager>(container, instance);
        }

        public static void SafeRegisterInstanceTransient<TInterface>(this IWindsorContainer container,  TInterface instance)
            where TInterface : class
        {
            // The check is by service type only, so an existing registration under any name or
            // implementation turns this into a no-op, and unlike SafeRegisterTransient it reports
            // nothing.
            if(container.Kernel.HasComponent(typeof(TInterface)))
                return;

            RegisterInstanceTransient(container, instance);
        }

        public static void RegisterInstanceSingleton<TInterface>(this IWindsorContainer container, TInterface instance)
            where TInterface : class
        {
            // The container returns the given object itself instead of constructing one, so the
            // caller builds it before registering.
            RegisterInstance<TInterface, SingletonLifestyleManager>(container, instance);
        }

        public static void RegisterSelfTransient<TImplementation>(this IWindsorContainer container, string name = null)
            where TImplementation : class
        {
            RegisterSelf<TImplementation, TransientLifestyleManager>(container, name);
        }

        public static void SafeRegisterSelfTransient<TImplementation>(this IWindsorContainer container, string name = null)
            where TImplementation : class
        {
            // Skips when the concrete type is already registered as a service, for example by an
            // earlier RegisterSelfTransient.
            if(container.Kernel.HasComponent(typeof(TImplementation)))
                return;

            RegisterSelf<TImplementation, TransientLifestyleManager>(container, name);
        }

        public static void RegisterAllFromType<TType>(this IWindsorContainer container, Assembly assembly)
        {
            // Registers every class in the assembly that derives from or implements TType with a
            // scoped lifestyle, so resolving any of them needs an open Windsor scope.
            container.Register(Classes.FromAssembly(assembly).BasedOn<TType>().LifestyleScoped());
        }

        /// <summary>
        /// Workaround to override existing registration in in Castle Windsor container.
        /// Make your 'For(...)' registrations as followed:
        /// Component.For(...).OverridesExistingRegistration()...
        /// <para>Here is the source of this snippet: https://github.com/castleproject/Windsor/blob/master/docs/takingcontrol-overridingregistration.md</para>
        /// </summary>
        public static ComponentRegistration<T> OverridesExistingRegistration<T>(this ComponentRegistration<T> componentRegistration)
            where T : class
        {
            // A new GUID name keeps this registration from clashing with an earlier one under the
            // default name, which is the implementation type's full name, and IsDefault makes it
            // the component handed out for the service.
            return componentRegistration
                .Named(Guid.NewGuid().ToString())
                .IsDefault();
        }

        public static void OverrideTransient<TInterface, TImplementation>(this IWindsorContainer container)
            where TInterface : class
            where TImplementation : class, TInterface
        {
            // Uses Windsor's built-in transient lifestyle rather than a custom manager; the
            // earlier registration stays in the container but is no longer the default.
            container.Register(Component.For<TInterface>().ImplementedBy<TImplementation>().LifestyleTransient().OverridesExistingRegistration());
        }

        public static void OverrideSingleton<TInterface, TImplementation>(this IWindsorContainer container)
            where TInterface : class
            where TImplementation : class, TInterface
        {
            container.Register(Component.For<TInterface>().ImplementedBy<TImplementation>().LifestyleSingleton().OverridesExistingRegistration());
        }

        /// <summary>
        /// A single component serves both T1 and T2, and because it is transient, every resolve of
        /// either type gets a new TImpl.
        /// </summary>
        public static void RegisterTranscientForTwoInterfaces<T1, T2, TImpl>(this IWindsorContainer container)
            where T1 : class where T2 : class
            where TImpl : T1, T2
        {
            container.Register(
                Component.For<T1>()
                    .Forward<T2>()
                    .ImplementedBy<TImpl>()
                    .LifestyleTransient()
            );
        }

        public static void InjectProperties(this IKernel kernel, object target)
        {
            // A null target throws NullReferenceException here before anything is injected.
            var type = target.GetType();

            foreach (var prop in type.GetProperties(
                BindingFlags.Public |
                BindingFlags.Instance))
            {
                // Properties with no setter, or whose type has no component, are left untouched,
                // so an unregistered property type is simply skipped.
                if (!(prop.CanWrite) || !(kernel.HasComponent(prop.PropertyType)))
                    continue;

                // Resolution sits outside the try block, so a failing resolve surfaces as the
                // container's own exception, and only a failing setter is wrapped below.
                var value = kernel.Resolve(prop.PropertyType);
                try
                {
                    prop.SetValue(target, value, null);
                }
                catch (Exception ex)
                {
                    var msg = String.Format("Error setting property {0} on type {1}, See inner exception for more information.", prop.Name, type.FullName);
                    // The message keeps the property and type names, with the setter's exception
                    // as the inner exception; properties set earlier in the loop keep their new
                    // values.
                    throw new ComponentResolutionException(msg, ex);
                }
            }
        }

        private static void RegisterInstance<TInterface, TLifetimeScope>(this IWindsorContainer container, TInterface instance)
            where TInterface : class
            where TLifetimeScope : ILifestyleManager, new()
        {
            // Instance hands the container a ready object, and the lifestyle type argument
            // supplies the custom lifestyle manager.
            container.Register(
                Component.For<TInterface>().Instance(instance).LifestyleCustom<TLifetimeScope>());
        }

        private static void RegisterSelf<TImplementation, TLifetimeScope>(this IWindsorContainer container, string name = null)
            where TImplementation : class
            where TLifetimeScope : ILifestyleManager, new()
        {
            container.Register(
                Component.For<TImplementation>().ImplementedBy<TImplementation>().LifestyleCustom<TLifetimeScope>().Named(name));
        }

        private static void Register<TInterface, TImplementation, TLifetimeScope>(this IWindsorContainer container, string name = null)
            where TInterface : class
            where TImplementation : class, TInterface
            where TLifetimeScope : ILifestyleManager, new()
        {
            // The new() constraint on TLifetimeScope is what LifestyleCustom requires to create
            // the manager.
            container.Register(
                Component.For<TInterface>().ImplementedBy<TImplementation>().LifestyleCustom<TLifetimeScope>().Named(name));
        }

        private static bool SafeRegister<TInterface, TImplementation, TLifetimeScope>(this IWindsorContainer container, string name = null)
            where TInterface : class
            where TImplementation : class, TInterface
            where TLifetimeScope : ILifestyleManager, new()
        {

            // HasComponent is asked about TInterface, not TImplementation, so a second
            // implementation of the same interface is never added through this path.
            if (!container.Kernel.HasComponent(typeof(TInterface)))
            {
                container.Register(Component.For<TInterface>().ImplementedBy<TImplementation>().LifestyleCustom<TLifetimeScope>().Named(name));
                return true;
            }
            return false;
        }

        private static void Register<TInterface, TImplementation, TLifetimeScope>(this IWindsorContainer container, Dependency dependencies, string name = null)
            where TInterface : class
            where TImplementation : class, TInterface
            where TLifetimeScope : ILifestyleManager, new()
        {
            container.Register(
                Component.For<TInterface>().ImplementedBy<TImplementation>().LifestyleCustom<TLifetimeScope>().Named(name).DependsOn(dependencies));
        }
    }
}
