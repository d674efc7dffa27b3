/*
 * Registers the common services in a Castle Windsor container with per-service lifetimes,
 * transient for timers and most helpers and singleton for the event queue, handler, supervisor and
 * time logger. The OIP client comes from a factory method. That method runs the initializer,
 * applies the user's answer to the shared OipClient.Instance and records the same answer on the
 * host configuration. The OIP options, including the session id, are built once during Install and
 * captured by both the opt-in provider registration and the factory closure.
 */
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.SubSystems.Configuration;
using Castle.Windsor;
using ValteMex.Administration.Common.OIP;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Common.Utils;
using ValteMex.Administration.Common.WCF;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.Utils;
using ValteMex.Administration.Utils.Logger;
using ValteMex.Administration.Utils.Registry;
using ValteMex.Administration.Utils.System;
using ValteMex.OrionImprovement.Client;
using SystemInterface;
using SystemInterface.Microsoft.Win32;
using SystemWrapper;
using SystemWrapper.Microsoft.Win32;

namespace ValteMex.Administration.Common
{
	public class CommonInstaller : IWindsorInstaller
	{
		private readonly IOptions options;
		private readonly IHostConfiguration hostConfiguration;
		private readonly string currentDomain;
		private readonly bool isAdministrationService;

		/// <summary>
		/// Values are stored as given with no null checks; options is read during Install, while
		/// hostConfiguration is only written later, inside the IOipClient factory.
		/// </summary>
		public CommonInstaller(IOptions options, IHostConfiguration hostConfiguration, string currentDomain, bool isAdministrationService)
		{
			this.options = options;
			this.hostConfiguration = hostConfiguration;
			this.currentDomain = currentDomain;
			this.isAdministrationService = isAdministrationService;
		}

		public void Install(IWindsorContainer container, IConfigurationStore store)
		{
			container.RegisterTransient<IOipTimer, OipTimer>();
			container.RegisterTransient<IOipTimerFactory, OipTimerFactory>();
			container.RegisterSingleton<IOipEventQueue, OipEventQueue>();
			container.RegisterSingleton<IOipHandler, OipHandler>();
			container.RegisterSingleton<IInstallationStateSupervisor, InstallationStateSupervisor>();
			container.RegisterSingleton<IProcessStatics, ProcessStatics>();
			container.RegisterSingleton<IWebDownloaderAuthentication, WebDownloaderAuthentication>();
			RegisterOipClient(container);
			RegisterBaselineTimeLogger(container);
		}

		private void RegisterBaselineTimeLogger(IWindsorContainer container)
		{
			container.RegisterSingleton<Baseline.IBaselineTimeLogger, Baseline.BaselineTimeLogger>();
		}

		private void RegisterOipClient(IWindsorContainer container)
		{
			// Built once before any registration so the opt-in provider and the client factory
			// share one session id; a second GetOipOptions call without options.SessionId would
			// produce a different GUID.
			OipOptions oipOptions = GetOipOptions();

			container.SafeRegisterTransient<IRegistry, RegistryWrap>();
			container.SafeRegisterTransient<IEnvironment, EnvironmentWrap>();
			container.SafeRegisterTransient<IRegistryProvider, RegistryProvider>();
			container.SafeRegisterTransient<ILogger, ValteMexLogAdapter>();
			container.SafeRegisterTransient<IOipRegistry, OipRegistry>();
			// Only the string constructor argument is supplied by value, taken from
			// options.OipOptIn; the other dependencies are resolved from the container.
			container.RegisterTransient<IOipOptInProvider, OipOptInProvider>(Dependency.OnValue(typeof(string), oipOptions.OipOptIn));
			container.RegisterTransient<IOipServerSourceUpdater, OipServerSourceUpdater>();
			container.SafeRegisterTransient<ISystemVariableWriter, SystemVariableWriter>();
			container.RegisterTransient<IOipSystemDescriptionCollector, OipSystemDescriptionCollector>();
			container.RegisterTransient<IOipInitializer, OipInitializer>();
			container.RegisterTransient<IDbAccessDetector, DbAccessDetector>();
			container.RegisterTransient<ICuSessionChecker, CuSessionChecker>();
			container.RegisterTransient<IGeoLocationClient, GeoLocationClient>();
			container.Register(
				Component
					.For<IOipClient>()
					.UsingFactoryMethod(() =>
					{
						// Initialize takes the options, domain and service flag and returns
						// whether the user agreed; that one result sets both the client's opt-in
						// and IsOipChecked, so the two always reflect the same choice.
						bool userAgreedToCeip = container.Resolve<IOipInitializer>().Initialize(oipOptions, currentDomain, isAdministrationService);
						OipClient.Instance.ApplyOptInFromUser(userAgreedToCeip);

						hostConfiguration.IsOipChecked = userAgreedToCeip;

						return OipClient.Instance;
					}));
		}

		private OipOptions GetOipOptions()
		{
			return new OipOptions
			{
				OipNumber = options.OipNumber,
				OipOptIn = options.OipOptIn,
				OipEndpointBaseUrl = options.OipEndpointBaseUrl,
				SessionId = GetSessionId()
			};
		}

		/// <summary>
		/// Returns options.SessionId unless it is null, empty or whitespace; for a value such as "
		/// " a new GUID string is made on each call.
		/// </summary>
		private string GetSessionId()
		{
			if (string.IsNullOrWhiteSpace(options.SessionId))
			{
				return System.Guid.NewGuid().ToString();
			}

			return options.SessionId;
		}
	}
}
