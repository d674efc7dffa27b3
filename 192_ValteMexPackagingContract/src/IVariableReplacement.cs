namespace ValteMex.Packaging.Contract
{
	/// <summary>
	/// Variables that also fill the variables written in a text (paths, manifests) with their values.
	/// </summary>
	public interface IVariableReplacement : IVariableProvider
	{
		string Replace(string inputString);
	}
}
