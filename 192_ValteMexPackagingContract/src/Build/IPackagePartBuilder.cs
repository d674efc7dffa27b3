namespace ValteMex.Packaging.Contract.Build
{
	/// <summary>
	/// Plug-in that writes its parts into a package being built.
	/// </summary>
	public interface IPackagePartBuilder
	{
		void AppendPackageParts(PackageBuildContext context);
	}
}
