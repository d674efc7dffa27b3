using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Orion.ActiveDiagnostics.Contract
{
	/// <summary>
	/// The engine's suites for one scenario; Dispose unloads the engine's domain.
	/// </summary>
	public sealed class ActiveDiagnosticsContract : IDisposable
	{
		private readonly object engine;
		private readonly ResolveEventHandler resolver;
		private AppDomain domain;

		internal ActiveDiagnosticsContract(object engine, AppDomain domain, ResolveEventHandler resolver, string productVersion)
		{
			this.engine = engine;
			this.domain = domain;
			this.resolver = resolver;
			ProductVersion = productVersion;
		}

		/// <summary>
		/// The product version of the engine assembly that was loaded.
		/// </summary>
		public string ProductVersion { get; }

		/// <summary>
		/// Read from the engine on every call, one wrapper per suite.
		/// </summary>
		public IEnumerable<ActiveDiagnosticsSuiteContract> Suites
		{
			get
			{
				var suites = Helper.GetProperty<IEnumerable<object>>(engine, "Suites") ?? Enumerable.Empty<object>();
				return suites.Select(s => new ActiveDiagnosticsSuiteContract(s)).ToList();
			}
		}

		public void Dispose()
		{
			if (domain != null)
			{
				AppDomain.CurrentDomain.AssemblyResolve -= resolver;
				AppDomain.Unload(domain);
				domain = null;
			}
		}
	}
}
