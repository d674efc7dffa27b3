/*
 * Adapts a DiagnosticSuite to IDiagnosticSuite, forwarding issues and display name to it while
 * always reporting the suite as not mandatory.
 */
using System.Collections.Generic;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Orion.ActiveDiagnostics.Contract.Results;

namespace Valtemex.Administration.ActiveDiagnosticsManager
{
	public class DiagnosticSuiteWrapper : IDiagnosticSuite
	{
		private readonly DiagnosticSuite wrappedSuite;

		private DiagnosticSuiteWrapper(DiagnosticSuite wrappedSuite)
		{
			this.wrappedSuite = wrappedSuite;
		}

		public IEnumerable<ICustomerIssue> GetIssues()
		{
			return wrappedSuite.GetIssues();
		}

		public string DisplayName => wrappedSuite.DisplayName;
		public bool IsMandatory => false;

		/// <summary>
		/// The constructor is private, so Create is the only way to build one, and it rejects a
		/// null suite before wrapping it.
		/// </summary>
		public static IDiagnosticSuite Create(DiagnosticSuite realSuite)
		{
			Require.NotNull(realSuite, nameof(realSuite));
			return new DiagnosticSuiteWrapper(realSuite);
		}
	}
}
