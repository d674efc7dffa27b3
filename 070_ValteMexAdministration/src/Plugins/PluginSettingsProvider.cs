/*
 * Reads plugin settings from a JSON file that sits next to the assembly defining the settings type
 * and is named after that assembly plus ".Settings.json". SettingsExist only tests whether that
 * file exists. GetSettings reads and deserializes it with Json.NET without an existence check, so
 * a missing file surfaces as whatever the file read throws.
 */
using System.IO;

using Newtonsoft.Json;

using ValteMex.Administration.Common.Plugins;
using ValteMex.Administration.Contract.Utils;

using SystemInterface.IO;

namespace ValteMex.Administration.Plugins {
	public class PluginSettingsProvider : IPluginSettingsProvider {
		private readonly IFile file;
		private readonly IFileInfoFactory fileInfoFactory;

		public PluginSettingsProvider(IFile file, IFileInfoFactory fileInfoFactory) {
			Require.NotNull(file, nameof(file));
			Require.NotNull(fileInfoFactory, nameof(fileInfoFactory));
			this.file = file;
			this.fileInfoFactory = fileInfoFactory;
		}

		public bool SettingsExist<T>() {
			var file = GetSettingsFile<T>();
			return file.Exists;
		}

		public T GetSettings<T>() {
			var file = GetSettingsFile<T>();
			var stringSettings = this.file.ReadAllText(file.FullName);
			var settings = JsonConvert.DeserializeObject<T>(stringSettings);
			return settings;
		}

		private IFileInfo GetSettingsFile<T>() {
			var type = typeof(T);
			var assembly = type.Assembly;
			var assemblyFile = fileInfoFactory.Create(assembly.Location);
			var assemblyFileName = Path.GetFileNameWithoutExtension(assemblyFile.FullName);
			// Example: an assembly at Plugins\Foo.dll gives Plugins\Foo.Settings.json.
			var settingsFileName = Path.Combine(assemblyFile.DirectoryName, assemblyFileName) + ".Settings.json";
			var settingsFile = fileInfoFactory.Create(settingsFileName);
			return settingsFile;
		}
	}
}
