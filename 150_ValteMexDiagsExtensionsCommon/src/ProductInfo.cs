using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using ValteMex.Pluggability.Contract;
using ValteMex.Pluggability.IoC;

namespace ValteMex.Diags.Extensions.Common
{
	/// <summary>
	/// Product information provided by plugins
	/// </summary>
	public abstract class ProductInfo: IProvidesPluginKeys<string>
	{
		/// <summary>
		/// Shared by all product plugins; logging only.
		/// </summary>
		private static readonly ILogger log = Installer.GetLogger<ProductInfo>();

		/// <summary>
		/// The PluginKeys if not null must be unique because
		/// if multiple plugins address the same PluginKey the last is wins, no error.
		/// </summary>
		public abstract IEnumerable<string> PluginKeys { get; }
		/// <summary>
		/// Folders where the product's assemblies are installed, supplied by each plugin.
		/// </summary>
		public abstract IEnumerable<string> InstalledAssemblyFolders { get; }
	}
}
