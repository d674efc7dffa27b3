using ValteMex.Orion.ActiveDiagnostics.Contract.Results;

namespace ValteMex.Orion.ActiveDiagnostics.Contract
{
	/// <summary>
	/// One diagnostic of an engine suite, run on its own.
	/// </summary>
	public class ActiveDiagnosticsNodeContract
	{
		private readonly object node;

		internal ActiveDiagnosticsNodeContract(object node)
		{
			this.node = node;
		}

		public string GetFullNameInternal()
		{
			return (string)Helper.Invoke(node, "GetFullNameInternal");
		}

		/// <summary>
		/// The node's last results, without running it.
		/// </summary>
		public DiagnosticNode GetResults()
		{
			return new DiagnosticNode(node);
		}

		public DiagnosticNode Run(object[] args)
		{
			Helper.Invoke(node, "Run", new object[] { args });
			return new DiagnosticNode(node);
		}
	}
}
