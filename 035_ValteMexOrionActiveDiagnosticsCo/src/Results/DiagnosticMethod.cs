namespace ValteMex.Orion.ActiveDiagnostics.Contract.Results
{
	/// <summary>
	/// Name and declaring class of the method a diagnostic node runs, copied from a loosely typed
	/// method object.
	/// </summary>
	public class DiagnosticMethod
	{
		public DiagnosticMethod() { }

		public DiagnosticMethod(object method)
		{
			Name = Helper.GetProperty<string>(method, "Name");
			ClassName = Helper.GetProperty<string>(method, "ClassName");
		}

		public string Name { get; set; }

		public string ClassName { get; set; }
	}
}
