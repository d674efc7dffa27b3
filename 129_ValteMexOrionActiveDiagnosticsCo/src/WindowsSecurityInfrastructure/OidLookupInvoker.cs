/*
 * Runs the isolated OID lookup timing and turns it into a diagnostic result.
 * RunIsolatedMeasurement must come first, because it stores the duration that DiagnoseMeasurement
 * grades against two millisecond thresholds. During the measurement an assembly-resolve handler is
 * registered on the current domain to load requested assemblies. That handler is removed before
 * the temporary domain is unloaded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using ValteMex.Orion.ActiveDiagnostics.Strings;

namespace ValteMex.Orion.ActiveDiagnostics.Common.WindowsSecurityInfrastructure
{
	public class OidLookupInvoker
	{
		private const long LookupErrorMillisecondsThreshold = 100;
		private const long LookupWarningMillisecondsThreshold = 50;

		internal long? Duration { get; set; }

		public OidLookupInvoker RunIsolatedMeasurement()
		{
			Duration = RunIsolatedMeasurementImpl();
			return this;
		}

		[Diagnostic(typeof(Resources), "CryptographyOidLookup", KnowledgeBaseId = "5187")]
		public IDiagnosticResult DiagnoseMeasurement()
		{
			// Null means RunIsolatedMeasurement was never called on this instance.
			if (Duration == null || Duration < 0)
			{
				throw new InvalidOperationException(
					"OID lookup was not measured.");
			}

			long duration = Duration.Value;

			DiagnosticResult result;
			// Bounds are inclusive: 50 ms is a success, 51 to 100 ms a warning, and 101 ms or
			// more, including the 30000 ms timeout value, a failure.
			if (duration <= LookupWarningMillisecondsThreshold)
			{
				result = DiagnosticResult.Success(Resources.CryptographyOidLookupSuccessMessage, duration);
			}
			else if (duration <= LookupErrorMillisecondsThreshold)
			{
				result = DiagnosticResult.Warning(Resources.CryptographyOidLookupWarningMessage, duration);
			}
			else
			{
				result = DiagnosticResult.Failure(Resources.CryptographyOidLookupFailureMessage, duration);
				result.KnowledgeBaseArticleNumber = 5187;
				result.KnowledgeBaseArticleFragmentId = "domaincontroller";
			}
			return result;
		}

		private long RunIsolatedMeasurementImpl()
		{
			AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;

			// The new domain probes for assemblies in the folder of this assembly.
			var setup = new AppDomainSetup {
				ApplicationBase = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)
			};
			AppDomain domain = AppDomain.CreateDomain("domain-" + typeof(OidLookup).Name, null, setup);
			try
			{
				return OidLookup.MeasureLookupTimeInSepareteThreadInDomain(domain);
			}
			finally
			{
				AppDomain.CurrentDomain.AssemblyResolve -= CurrentDomain_AssemblyResolve;

				AppDomain.Unload(domain);
			}
		}

		/// <summary>
		/// Names currently being resolved, so a nested resolve request for the same name returns
		/// null instead of recursing through Assembly.Load again.
		/// </summary>
		private readonly List<string> resolvingAssemblyNames = new List<string>();

		private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
		{
			Assembly result = null;

			var assemblyName = args.Name;
			if (TryAddAssemblyKey(assemblyName))
			{
				try
				{
					result = Assembly.Load(args.Name);
				}
				catch (FileNotFoundException)
				{
				}
				catch (FileLoadException)
				{
				}
				finally
				{
					// Removing the name afterwards lets later requests for it be attempted again.
					RemoveAssemblyKey(assemblyName);
				}
			}

			return result;
		}

		private bool TryAddAssemblyKey(string assemblyKey)
		{
			bool result = false;

			lock (resolvingAssemblyNames)
			{
				if (!resolvingAssemblyNames.Contains(assemblyKey))
				{
					resolvingAssemblyNames.Add(assemblyKey);
					result = true;
				}
			}

			return result;
		}

		private void RemoveAssemblyKey(string assemblyKey)
		{
			lock (resolvingAssemblyNames)
			{
				if (resolvingAssemblyNames.Contains(assemblyKey))
				{
					resolvingAssemblyNames.Remove(assemblyKey);
				}
			}
		}
	}
}
