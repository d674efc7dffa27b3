/*
 * Stores the ancillary settings as JSON in one file under the machine-wide application data
 * folder. The text passes through the data protector on each save and load, and each load or save
 * reads or writes the whole file.
 */
using System;
using System.IO;
using System.Text.Json;
using ValteMex.Licensing.Gen4.Interfaces;

namespace ValteMex.Licensing.Gen4.Store
{
	internal class FileAncillaryStorePersistence : IFileAncillaryStorePersistence
	{
		public FileAncillaryStorePersistence() : this(new LicenseDataProtector())
		{ }

		public FileAncillaryStorePersistence(ILicenseDataProtector protector)
		{
			_protector = protector ?? throw new ArgumentNullException(nameof(protector));
		}

		public void Delete()
		{
			// File.Delete does nothing when the file is absent, as long as the folder exists.
			File.Delete(s_ancillaryStorePath);
		}

		public bool Exists()
		{
			return File.Exists(s_ancillaryStorePath);
		}

		public FileAncillaryStoreSettings LoadSettings()
		{
			// A missing file makes File.ReadAllText throw, so callers check Exists first.
			string file = File.ReadAllText(s_ancillaryStorePath);
			return JsonSerializer.Deserialize<FileAncillaryStoreSettings>(_protector.Unprotect(file));
		}
		public void SaveSettings(FileAncillaryStoreSettings settings)
		{
			string document = JsonSerializer.Serialize(settings);
			string file = _protector.Protect(document);
			File.WriteAllText(s_ancillaryStorePath, file);
		}

		/// <summary>
		/// The path is worked out once per process and is shared by every instance.
		/// </summary>
		private static readonly string s_ancillaryStorePath = Path.Combine
			( Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)
			, "lcslrw"
			, "as.cfg"
			);

		private readonly ILicenseDataProtector _protector;
	}
}
