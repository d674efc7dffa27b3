/*
 * Registers this project's VeloCloud API services in a Windsor container as singletons.
 * Container.InitContainer calls the static Install directly, and Windsor can call the
 * IWindsorInstaller overload. The client factory is wired by name to a specific HTTP client
 * factory and diagnostics component that are registered in the same call. Two registrations back
 * off when a service already exists. Any failure is logged and rethrown.
 */
using Castle.MicroKernel.Registration;
using Castle.Windsor;
using Newtonsoft.Json.Converters;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Common.DALs;
using ValteMex.Orion.Orchestrators.Common.API;
using ValteMex.Orion.Orchestrators.Common.Diagnostics;
using ValteMex.Orion.Orchestrators.VeloCloud.Api.Diagnostics;
using System;
using System.Diagnostics.CodeAnalysis;
using HelperModels = ValteMex.Orion.Orchestrators.VeloCloud.Api.Models.Helpers;
using IEdgeHelper = ValteMex.Orion.Orchestrators.VeloCloud.Api.Models.Helpers.IVeloCloudEdgeHelper;

namespace ValteMex.Orion.Orchestrators.VeloCloud.Api.IoC
{
  [ExcludeFromCodeCoverage]
  public class Installer : IWindsorInstaller
  {
    private static readonly Log Log = new Log();

    /// <summary>
    /// The Windsor entry point ignores the configuration store and runs the same registrations as
    /// the static method.
    /// </summary>
    public void Install(IWindsorContainer container, Castle.MicroKernel.SubSystems.Configuration.IConfigurationStore store)
    {
      Install(container);
    }

    public static void Install(IWindsorContainer container)
    {
      if (container == null)
      {
        throw new ArgumentNullException(nameof(container));
      }

      try
      {
        // The two dependency names must match the Named strings on the HTTP client factory and
        // diagnostics registrations below. Otherwise Windsor cannot resolve the client factory.
        // Other OrchestratorHttpClientFactory or ICommunicationDiagnostics components may be
        // present, so the names pick these ones.
        container.Register(
          Component.For<IClientApiFactory>()
            .ImplementedBy<ClientApiFactory>()
            .DependsOn(Dependency.OnComponent(typeof(ICommunicationDiagnostics), "VeloCloudCommunicationDiagnostics"), 
              Dependency.OnComponent(typeof(OrchestratorHttpClientFactory), "VeloCloudHttpClientFactory"))
            .LifestyleSingleton());

        container.Register(
          Component.For<ISynchronizationIdentifiersProvider>()
            .ImplementedBy<SynchronizationIdentifiersProvider>()
            .LifestyleSingleton());

        container.Register(
          Component.For<IEdgeHelper>()
            .ImplementedBy<HelperModels.VeloCloudEdgeHelper>()
            .LifestyleSingleton());

        container.Register(
          Component.For<OrchestratorHttpClientFactory>()
            .ImplementedBy<VeloCloudHttpClientFactory>()
            .LifestyleSingleton()
            .Named("VeloCloudHttpClientFactory"));

        // An existing shared instance is registered rather than a type, so every resolution
        // returns that same performance-counter object.
        container.Register(
          Component.For<ICommunicationDiagnostics>()
            .Instance(VeloCloudCommunicationPerformanceCounters.Instance)
            .LifestyleSingleton()
            .Named("VeloCloudCommunicationDiagnostics"));

        // OnlyNewServices skips this registration when INodeDAL is already registered, so an
        // earlier registration, for example from the common installers, is kept.
        container.Register(
          Component.For<INodeDAL>()
            .ImplementedBy<NodeDAL>()
            .LifestyleSingleton()
            .OnlyNewServices());

        // Maps the abstract DateTimeConverterBase to the VeloCloud converter that reads zero dates
        // as null. Like INodeDAL, it is skipped if a converter is already registered.
        container.Register(Component.For<DateTimeConverterBase>()
          .ImplementedBy<HelperModels.VeloCloudDateTimeConverter>()
          .LifestyleSingleton()
          .OnlyNewServices());
      }
      catch (Exception ex)
      {
        Log.Error("Failed to install Orchestrators.VeloCloud.Api classes to IoC container", ex);
        // A bare throw keeps the original stack trace after logging.
        throw;
      }
    }
  }
}
