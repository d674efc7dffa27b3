using System.Collections.Generic;
using System.Linq;
using ValteMex.Orion.ActiveDiagnostics.Contract.Results;

namespace ValteMex.Orion.ActiveDiagnostics.Contract
{
	/// <summary>
	/// One suite of the engine: its nodes, and a run of all of them.
	/// </summary>
	public class ActiveDiagnosticsSuiteContract
	{
		private readonly object suite;

		internal ActiveDiagnosticsSuiteContract(object suite)
		{
			this.suite = suite;
		}

		public string DisplayName => Helper.GetProperty<string>(suite, "DisplayName");

		public IEnumerable<ActiveDiagnosticsNodeContract> Nodes
		{
			get
			{
				var nodes = Helper.GetProperty<IEnumerable<object>>(suite, "DiagnosticNodes") ?? Enumerable.Empty<object>();
				return nodes.Select(n => new ActiveDiagnosticsNodeContract(n)).ToList();
			}
		}

		/// <summary>
		/// Runs every node of the suite and returns the suite's results.
		/// </summary>
		public DiagnosticSuite Run()
		{
			Helper.Invoke(suite, "Run");
			return new DiagnosticSuite(suite);
		}
	}
}
