/*
 * Supplies the fixed file extensions for machine and entity diagnostics files, and search patterns
 * that put a wildcard before each extension.
 */
namespace ValteMex.Diags.Extensions.Common
{
	/// <summary>
	/// Provides file extensions settings for diagnostic tasks
	/// </summary>
	public class FileExtensionSettings
	{
		public static string MachineDefinitionsExtension
		{
			get { return ".diagnostics"; }
		}

		public static string MachineDefinitionsFilePattern
		{
			// Yields "*.diagnostics", a pattern suited to directory file searches.
			get { return "*" + MachineDefinitionsExtension; }
		}

		public static string EntityDefinitionsExtension
		{
			get { return ".entitydiagnostics"; }
		}

		public static string EntityDefinitionsFilePattern
		{
			get { return "*" + EntityDefinitionsExtension; }
		}
	}
}
