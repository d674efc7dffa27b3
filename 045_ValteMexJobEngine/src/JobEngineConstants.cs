namespace ValteMex.JobEngine
{
	/// <summary>
	/// XML namespaces of the Job Engine data and service contracts.
	/// </summary>
	public static class JobEngineConstants
	{
		public const string ContractsNamespace2007 = "http://schemas.valtemex.com/2007/10/jobengine";

		public const string ContractsNamespace2009 = "http://schemas.valtemex.com/2009/03/jobengine";
	}
}
