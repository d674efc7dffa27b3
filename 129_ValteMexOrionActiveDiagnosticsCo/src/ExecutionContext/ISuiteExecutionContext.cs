using System.Collections.Generic;

namespace ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext
{
	/// <summary>
	/// Provides description of the suite execution context.
	/// </summary>
	public interface ISuiteExecutionContext
	{
		/// <summary>
		/// Scenario of the troubleshooting process.
		/// </summary>
		SuiteExecutionScenario Scenario { get; }

		/// <summary>
		/// Information about the module.
		/// </summary>
		SuiteExecutionEngine Engine { get; }

		/// <summary>
		/// Information about the database type.
		/// </summary>
		SuiteExecutionDatabase Database { get; }

		/// <summary>
		/// Info about modules the suite is launched on
		/// </summary>
		IEnumerable<ModuleInfo> TargetModuleInfo { get; }

		/// <summary>
		/// Flag if the suite is run in EoC mode
		/// </summary>
		bool IsEocMode { get; }
	}
}
