/*
 * Installs the plugin framework's core services into a Windsor container and keeps that container
 * in a static field, so GetLogger can resolve loggers from anywhere. Logging, configuration and
 * the generic logger are registered only when the container lacks them, so a host can supply its
 * own. The plugin managers and their typed factories are registered unconditionally. Install has
 * to run before any GetLogger call, otherwise both GetLogger overloads return null.
 */
using Castle.Facilities.TypedFactory;
using Castle.MicroKernel;
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.SubSystems.Configuration;
using Castle.Windsor;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using ValteMex.Pluggability.Contract;
using ValteMex.Pluggability.Contract.IoC;
using ValteMex.Pluggability.Interfaces;

namespace ValteMex.Pluggability.IoC
{
    public class Installer : IWindsorInstaller
    {
        /// <summary>
        /// Set by Install; because the field is static, the last container installed by any
        /// Installer instance wins.
        /// </summary>
        private static IWindsorContainer container;

        public static IEnumerable<ILoggerProvider> LoggerProviders { get; set; }

        public void Install(IWindsorContainer container, IConfigurationStore store)
        {
            Installer.container = container ?? throw new ArgumentNullException(nameof(container));
            try
            {
                // Register Windsor's TypedFactoryFacility
                if (!container.IsFacilityRegistered<TypedFactoryFacility>())
                    container.AddFacility<TypedFactoryFacility>();

                // Dependency Injection

                if (!container.Kernel.HasComponent(typeof(ILoggerFactory)))
                    container.Register(Component.For<ILoggerFactory>().UsingFactoryMethod(kernal =>
                    {
                        var configuration = kernal.Resolve<IConfiguration>();
                        var serviceProvider = new ServiceCollection()
                            .AddLogging(builder =>
                            {
                                // from Microsoft.Extensions.Logging.Configuration package
                                builder.AddConfiguration(configuration);
                            }).BuildServiceProvider();
                        var instance = serviceProvider.GetService<ILoggerFactory>();
                        // LoggerProviders should be set before the first logger is resolved; if it
                        // is null, no extra providers are added.
                        foreach (var loggerProvider in LoggerProviders ?? Array.Empty<ILoggerProvider>())
                        {
                            instance.AddProvider(loggerProvider);
                        }
                        return instance;
                    }
                    , managedExternally: false).LifeStyle.Singleton); // If you change this to Transient, you must implement IDisposable

                if (!container.Kernel.HasComponent(typeof(IConfiguration)))
                {
                    var configurationBuilder = new ConfigurationBuilder();
                    // Registers an empty configuration built from no sources when the host has not
                    // registered one.
                    container.Register(Component.For<IConfiguration>().Instance(configurationBuilder.Build()));
                }

                if (!container.Kernel.HasComponent(typeof(ILogger<>)))
                    container.Register(Component.For(typeof(ILogger<>)).ImplementedBy(typeof(Logger<>)).LifeStyle.Transient);

                // These registrations have no HasComponent guard. AsFactory needs the
                // TypedFactoryFacility added at the top of the method, and one
                // FileSourcedPluginManager singleton serves both of its interfaces.
                container.Register(
                    Component.For<IPluginFileSourcedProvider, IPluginFileSourcedManager>().ImplementedBy<FileSourcedPluginManager>().LifeStyle.Singleton,
                    Component.For<IPluginFileSourcedProviderFactory, IPluginFileSourcedManagerFactory>().AsFactory());

                container.Register(
                    Component.For<IPluginOpenGenericTypeProvider>().ImplementedBy<OpenGenericTypePluginManager>().LifeStyle.Singleton,
                    Component.For<IPluginOpenGenericTypeProviderFactory>().AsFactory());
            }
            catch (Exception ex)
            {
                GetLogger<Installer>().LogError("Failed to install the " + GetType().Namespace + " classes to IoC container", ex);
                // Rethrows after logging so the caller still sees the failure.
                throw;
            }
        }

        public static ILogger<T> GetLogger<T>()
        {
            // Returns null when Install has not run yet; otherwise a new transient logger is
            // returned on each call.
            return container?.Resolve<ILogger<T>>();
        }

        public static ILogger GetLogger(Type type)
        {
            // The category is the type's short Name, not its full name, so same-named types in
            // different namespaces share a category.
            return container?.Resolve<ILoggerFactory>()
                .CreateLogger(type.Name);
        }
    }
}
