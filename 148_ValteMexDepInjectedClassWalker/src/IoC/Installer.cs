using Castle.MicroKernel.Registration;
using Castle.Windsor;
using System;
using System.Collections.Generic;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Castle.MicroKernel.SubSystems.Configuration;
using ValteMex.DepInjectedClassWalker.MicrosoftExtensionsLogging;
using Castle.Facilities.TypedFactory;

namespace ValteMex.DepInjectedClassWalker.IoC
{
    /// <summary>
    /// Used to install the <seealso cref="ValteMex.DepInjectedClassWalker"/> project classes to CastleWindsor IoC.
    /// </summary>
    public class Installer : IWindsorInstaller
    {
        /// <summary>
        /// Static so that GetLogger can reach the container from anywhere after Install. A later
        /// Install replaces it.
        /// </summary>
        private static IWindsorContainer container;
        /// <summary>
        /// Gets or sets the logger providers. You must set this property before calling the <seealso cref="Install"/> method.
        /// </summary>
        public static IEnumerable<ILoggerProvider> LoggerProviders { get; set; }
        #region IWindsorInstaller
        /// <summary>
        /// Configures Windsor container with container-defined components.
        /// </summary>
        /// <param name="container">The container instance to use</param>
        /// <param name="store" >The configuration store to use when instantiating components.</param>
        public void Install(IWindsorContainer container, IConfigurationStore store)
        {
            Installer.container = container ?? throw new ArgumentNullException(nameof(container));
            // This check is placed after the container is assigned, so GetLogger already points at
            // the new container even when Install throws here.
            if (LoggerProviders == null)
                throw new ArgumentNullException($"{nameof(LoggerProviders)}", $"You must set the {nameof(LoggerProviders)} property before calling {nameof(Installer)}.{nameof(Install)}() method");
            try
            {
                if (!container.IsFacilityRegistered<TypedFactoryFacility>())
                    container.AddFacility<TypedFactoryFacility>();

                // Each registration is skipped when the service already exists, so running Install
                // again, or after the host registers its own services, does not register
                // duplicates.
                if (!(container.Kernel.HasComponent(typeof(ILoggerFactory))))
                    container.Register(
                        Component.For<ILoggerFactory>()
                            .UsingFactoryMethod(kernal =>
                            {
                                // IConfiguration is resolved only for its side effect; the result
                                // is discarded. It is registered below, before the factory method
                                // first runs.
                                kernal.Resolve<IConfiguration>(); //Just to stop a parameter missing error. Something to do with the Microsoft logging extension thing.
                                // The logger factory is built in a separate service collection,
                                // with a default minimum level of Information, and then handed to
                                // Windsor as a singleton.
                                ILoggerFactory loggerFactory = new ServiceCollection()
                                                .AddSingleton<ILoggerFactory, LoggerFactory>()
                                                .AddSingleton(typeof(ILogger<>), typeof(Logger<>))
                                                .AddSingleton<IConfigureOptions<LoggerFilterOptions>>(new DefaultLoggerLevelConfigureOptions(LogLevel.Information))
                                                .BuildServiceProvider()
                                                .GetService<ILoggerFactory>();
                                //add the logger providers to the logger.
                                foreach (ILoggerProvider loggerProvider in LoggerProviders)
                                    loggerFactory.AddProvider(loggerProvider);
                                return loggerFactory;
                            }).LifeStyle.Singleton
                    );

                if (!(container.Kernel.HasComponent(typeof(Microsoft.Extensions.Configuration.IConfiguration))))
                {
                    var configurationBuilder = new ConfigurationBuilder();
                    container.Register(
                        Component.For<Microsoft.Extensions.Configuration.IConfiguration>().Instance(configurationBuilder.Build())
                    );
                }

                // Registered as transient so that each resolve of ILogger<T> gets a new logger
                // from the singleton factory.
                if (!(container.Kernel.HasComponent(typeof(ILogger<>))))
                    container.Register(
                        Component.For(typeof(ILogger<>)).ImplementedBy(typeof(Logger<>)).LifeStyle.Transient
                    );
            }
            catch (Exception ex)
            {
                // If the logger services were not registered yet, resolving them here can fail as
                // well and hide the original exception.
                GetLogger<Installer>().LogError(ex, $"Failed to install the {GetType().Namespace} classes to IoC container");
                throw;
            }
        }
        #endregion //end of IWindsorInstaller region

        /// <summary>
        /// Gets a logger named after the specified type from the installed container.
        /// </summary>
        /// <param name="type">The type whose name is used as the logger category.</param>
        /// <returns>The logger, or null if nothing has been installed yet.</returns>
        public static ILogger GetLogger(Type type) => container?.Resolve<ILoggerFactory>().CreateLogger(type.Name);

        /// <summary>
        /// Gets a generic logger for <typeparamref name="T"/> from the installed container.
        /// </summary>
        /// <typeparam name="T">The type the logger is for.</typeparam>
        /// <returns>The logger, or null if nothing has been installed yet.</returns>
        public static ILogger<T> GetLogger<T>() => container?.Resolve<ILogger<T>>();
    }
}
