namespace ValteMex.Orion.ActiveDiagnostics.Contract.Results
{
	/// <summary>
	/// One diagnostic of a suite: its result plus the name, priority, severity and method it was
	/// read from.
	/// </summary>
	public class DiagnosticNode : DiagnosticResult
	{
		public DiagnosticNode() { }

		public DiagnosticNode(object node)
			: base(node)
		{
			DisplayName = Helper.GetProperty<string>(node, "DisplayName");
			DisplayNameInDefaultLocale = Helper.GetProperty<string>(node, "DisplayNameInDefaultLocale");
			Priority = Helper.GetSimpleProperty<int>(node, "Priority");
			Severity = Helper.GetProperty<string>(node, "Severity");
			var method = Helper.GetProperty<object>(node, "DiagnosticMethod");
			if (method != null)
			{
				DiagnosticMethod = new DiagnosticMethod(method);
			}
		}

		public string DisplayName { get; set; }

		public string DisplayNameInDefaultLocale { get; set; }

		public int Priority { get; set; }

		public string Severity { get; set; }

		public DiagnosticMethod DiagnosticMethod { get; set; }
	}
}
