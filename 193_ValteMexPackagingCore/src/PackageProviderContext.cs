using System.Collections.Generic;
using ValteMex.Packaging.Contract;
using ValteMex.Packaging.Contract.Plugins;

namespace ValteMex.Packaging.Core
{
	/// <summary>
	/// What a package provider loads packages with: the data pack plug-ins and the variables.
	/// </summary>
	public class PackageProviderContext
	{
		public PackageProviderContext(IEnumerable<IDataPackProvider> dataPackProviders, IVariableProvider variableProvider, IVariableReplacement variableReplacement)
		{
			ParameterCheck.IsNotNull(dataPackProviders, nameof(dataPackProviders));
			ParameterCheck.IsNotNull(variableProvider, nameof(variableProvider));
			ParameterCheck.IsNotNull(variableReplacement, nameof(variableReplacement));

			DataPackProviders = dataPackProviders;
			VariableProvider = variableProvider;
			VariableReplacement = variableReplacement;
		}

		public IEnumerable<IDataPackProvider> DataPackProviders { get; }

		public IVariableProvider VariableProvider { get; }

		public IVariableReplacement VariableReplacement { get; }
	}
}
