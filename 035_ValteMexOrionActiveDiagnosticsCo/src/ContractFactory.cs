using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace ValteMex.Orion.ActiveDiagnostics.Contract
{
	/// <summary>
	/// Loads the Active Diagnostics engine from its folder into an application domain of its own and
	/// has it load the suites of one scenario.
	/// </summary>
	public class ContractFactory
	{
		private const string EngineAssemblyName = "ValteMex.Orion.ActiveDiagnostics.Engine";
		private const string EngineTypeName = "ValteMex.Orion.ActiveDiagnostics.Engine.DiagnosticContract";

		public ActiveDiagnosticsContract CreateForInstall(string enginePath, KeyValuePair<string, Version>[] modules, IDiagnosticLog log)
		{
			return Create(enginePath, log, "LoadSuitesForFreshInstallScenario", modules);
		}

		public ActiveDiagnosticsContract CreateForUpdate(string enginePath, KeyValuePair<string, Version>[] modules, IDiagnosticLog log)
		{
			return Create(enginePath, log, "LoadSuitesForUpgradeScenario", modules);
		}

		public ActiveDiagnosticsContract CreateForOrionHealthPage(string enginePath, IDiagnosticLog log)
		{
			return Create(enginePath, log, "LoadSuitesForOrionHealthPageScenario");
		}

		public ActiveDiagnosticsContract CreateForOrionTopologyDiagnosticsPage(string enginePath, IDiagnosticLog log)
		{
			return Create(enginePath, log, "LoadSuitesForOrionTopologyDiagnosticsPageScenario");
		}

		/// <summary>
		/// Null when the engine is not in enginePath; a failure while loading unloads the domain and
		/// propagates.
		/// </summary>
		private static ActiveDiagnosticsContract Create(string enginePath, IDiagnosticLog log, string loadSuitesMethod, params object[] args)
		{
			var engineFile = Path.Combine(enginePath ?? string.Empty, EngineAssemblyName + ".dll");
			if (!File.Exists(engineFile))
			{
				log.DebugFormat("Active Diagnostics engine not found at {0}", engineFile);
				return null;
			}

			// The engine's types must also resolve here, where its objects are read through proxies.
			ResolveEventHandler resolver = (sender, e) =>
			{
				var file = Path.Combine(enginePath, new AssemblyName(e.Name).Name + ".dll");
				return File.Exists(file) ? Assembly.LoadFrom(file) : null;
			};
			AppDomain.CurrentDomain.AssemblyResolve += resolver;
			AppDomain domain = null;
			try
			{
				log.DebugFormat("Creating Active Diagnostics domain for path {0}", enginePath);
				var setup = new AppDomainSetup { ApplicationBase = enginePath, ShadowCopyFiles = "true" };
				domain = AppDomain.CreateDomain("domain-ActiveDiagnostics", null, setup);
				var engine = domain.CreateInstanceFromAndUnwrap(engineFile, EngineTypeName);
				Helper.Invoke(engine, loadSuitesMethod, args);
				log.Debug("Active Diagnostics suites loaded by " + loadSuitesMethod);

				return new ActiveDiagnosticsContract(engine, domain, resolver, FileVersionInfo(engineFile));
			}
			catch (Exception e)
			{
				log.Debug("Creating Active Diagnostics domain failed. Exception: " + e);
				AppDomain.CurrentDomain.AssemblyResolve -= resolver;
				if (domain != null)
				{
					AppDomain.Unload(domain);
				}
				throw;
			}
		}

		private static string FileVersionInfo(string file)
		{
			return System.Diagnostics.FileVersionInfo.GetVersionInfo(file).ProductVersion;
		}
	}
}
