/*
 * Holds a named group of diagnostic nodes copied from an untyped source object, and GetIssues
 * turns each of those nodes into a CustomerIssue.
 */
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Orion.ActiveDiagnostics.Contract.Results
{
	public class DiagnosticSuite
	{
        public DiagnosticSuite()
        { }

		public DiagnosticSuite(object suite)
		{
			DisplayName = Helper.GetProperty<string>(suite, "DisplayName");
            DisplayNameInDefaultLocale = Helper.GetProperty<string>(suite, "DisplayNameInDefaultLocale");
			CurrentStatus = Helper.GetSimpleProperty<int>(suite, "CurrentStatus");
			DiagnosticNodes = GetNodes(suite);
		}

		public string DisplayName { get; set; }

        public string DisplayNameInDefaultLocale { get; set; }

		public int CurrentStatus { get; set; }

		public List<DiagnosticNode> DiagnosticNodes { get; set; }

		/// <summary>
		/// Builds a new list on each call, one issue per node in node order. DiagnosticNodes must
		/// be set first, which the parameterless constructor does not do.
		/// </summary>
		public IEnumerable<CustomerIssue> GetIssues()
		{
			return DiagnosticNodes.Select(n => new CustomerIssue(n)).ToList();
		}

		/// <summary>
		/// Returns an empty list rather than null when the source has no DiagnosticNodes.
		/// </summary>
		private static List<DiagnosticNode> GetNodes(object suite)
		{
			var nodes = new List<DiagnosticNode>();
			var dNodes = Helper.GetProperty<IEnumerable<object>>(suite, "DiagnosticNodes");
			if (dNodes != null)
			{
				foreach (var dNode in dNodes)
				{
					nodes.Add(new DiagnosticNode(dNode));
				}
			}
			return nodes;
		}
	}
}
