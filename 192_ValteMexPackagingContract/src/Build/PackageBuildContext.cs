namespace ValteMex.Packaging.Contract.Build
{
	/// <summary>
	/// What a part builder works on: the folder with the package's data, its manifest, the package
	/// being written and the build-time variables.
	/// </summary>
	public class PackageBuildContext
	{
		public PackageBuildContext(string dataSourceDirectory, IManifest manifest, PackageMedium medium, IVariableReplacement variableReplacement)
		{
			DataSourceDirectory = dataSourceDirectory;
			Manifest = manifest;
			Medium = medium;
			VariableReplacement = variableReplacement;
		}

		public string DataSourceDirectory { get; }

		public IManifest Manifest { get; }

		public PackageMedium Medium { get; }

		public IVariableReplacement VariableReplacement { get; }
	}
}
