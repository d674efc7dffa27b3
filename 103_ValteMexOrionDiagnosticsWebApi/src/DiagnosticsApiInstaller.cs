/*
 * Registers the diagnostics web API's services and controllers with a Castle Windsor container
 * when the installer runs. Each interface is mapped to one implementation, and two classes are
 * registered as their own concrete type. None of these registrations sets a lifestyle, so
 * Windsor's default singleton applies and each resolved component is shared across requests.
 */
using System.Reflection;
using System.Web.Http;
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.SubSystems.Configuration;
using Castle.Windsor;
using ValteMex.Orion.Diagnostics.WebApi.DataAccess;
using ValteMex.Orion.Diagnostics.WebApi.Hubs;
using ValteMex.Orion.Diagnostics.WebApi.Services;

namespace ValteMex.Orion.Diagnostics.WebApi
{
	public class DiagnosticsApiInstaller : IWindsorInstaller
	{
		#region Implementation of IWindsorInstaller

		public void Install(IWindsorContainer container, IConfigurationStore store)
		{
			container.Register(Component.For<IOrionServersRepository>().ImplementedBy<OrionServersRepository>());
			container.Register(Component.For<IDiagnosticsObjectsRepository>().ImplementedBy<DiagnosticsObjectsRepository>());
			container.Register(Component.For<IModuleVersionHelper>().ImplementedBy<ModuleVersionHelper>());
			container.Register(Component.For<IServiceManager>().ImplementedBy<ServiceManager>());
		    container.Register(Component.For<IDiagnosticDownloaderFactory>().ImplementedBy<DiagnosticDownloaderFactory>());
		    container.Register(Component.For<DiagnosticsProxyFactory>());
		    container.Register(Component.For<DataCollectionOptionsPoller>());
		    container.Register(Component.For<IUpdateBroker>().ImplementedBy<UpdateBroker>());
			// Every ApiController subclass found in the executing assembly gets a scoped
			// lifestyle, so each gets its own instance within the current scope rather than a
			// shared singleton.
			container.Register(Classes.FromAssembly(Assembly.GetExecutingAssembly())
				.BasedOn<ApiController>()
                .LifestyleScoped());
		}

		#endregion
	}
}
