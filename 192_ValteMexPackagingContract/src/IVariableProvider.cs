using System.Collections.Generic;

namespace ValteMex.Packaging.Contract
{
	/// <summary>
	/// Named variables (install folders, packaging switches) a package operation reads.
	/// </summary>
	public interface IVariableProvider
	{
		Maybe<string> GetVariableValue(string variable);

		IDictionary<string, string> GetVariables();
	}
}
