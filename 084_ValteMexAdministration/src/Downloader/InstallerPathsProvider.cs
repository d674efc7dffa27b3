/*
 * Builds local file paths for product installers by prefixing each downloaded file name with its
 * product id and version, joined by hyphens, inside the installers folder, the downloads folder or
 * a custom folder. The public Transform methods pick the folder and pass the plain path to
 * GetFullPath. GetFullPath keeps the plain, old-format path when a checksum-verified file already
 * sits under that name. GetFullFileName decides the prefix: source resources, DLLs and CABs keep
 * their names, and NTA packages that ship one particular older installer get that installer's
 * fixed version instead. Folder roots come from the injected environment.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.Administration.Utils.Extensions;
using ValteMex.ReleaseManagement.Model;
using SystemInterface;
using SystemInterface.IO;

namespace ValteMex.Administration.Downloader
{
	public class InstallerPathsProvider : IInstallerPathsProvider
	{
		/// <summary>
		/// Joins product id, version and original name; GetOldFormatFileNameInternal splits on it
		/// to undo the prefix.
		/// </summary>
		private const char FullFileNameSeparator = '-';

		private const string ValteMexDefaultDirectoryName = "ValteMex";

		private const string NtaProductId = "NTA";

		private readonly IDirectory directory;
		private readonly IEnvironment environment;
		private readonly IChecksumVerifier checksumVerifier;
		private readonly ILogger logger;
		/// <summary>
		/// Evaluates to "0.0"; a resource with this version is treated as having no version and
		/// keeps its plain file name.
		/// </summary>
		private readonly string defaultProductVersion = new Version(0, 0).ToString();
		/// <summary>
		/// Product ids whose installers keep their original file name.
		/// </summary>
		private readonly string[] productIdsToExclude = { "SQLEXPRESS" };

		private readonly string nta_4_2_3_4125_MsiFileName = "ValteMex-Orion-NTA.msi";

		private readonly string nta_4_2_3_4125_ZipFileName = "NTA_4.2.4125.0.zip";

		private readonly string nta_4_2_3_4125_Version = "4.2.3.4125";

		private readonly Version ntaVersion44 = new Version(4, 4);

		/// <summary>
		/// Maps a product id found in a file name to the id that replaces it; matching ignores
		/// case.
		/// </summary>
		private readonly IDictionary<string, string> transformedProductsMapping = new Dictionary<string, string>
		{
			{ "OrionLogManager", "OLM" },
			{ "VMAN", "VIM" }
		};

		public InstallerPathsProvider(
			IDirectory directory,
			IEnvironment environment,
			IChecksumVerifier checksumVerifier,
			Func<Type, ILogger> loggerFactory)
		{
			Require.NotNull(directory, nameof(directory));
			Require.NotNull(environment, nameof(environment));
			Require.NotNull(checksumVerifier, nameof(checksumVerifier));
			Require.NotNull(loggerFactory, nameof(loggerFactory));

			this.directory = directory;
			this.environment = environment;
			this.checksumVerifier = checksumVerifier;
			logger = loggerFactory(GetType());
		}

		public string ValteMexDefaultInstallPath => @"C:\Program Files (x86)\ValteMex";

		public string InstallersLocation => Path.Combine(
			GetCommonAppData(),
			Properties.Settings.Default.InstallersPathRelativeProgramDataPath);

		public string DownloadsLocation => Path.Combine(
			GetCommonAppData(),
			Properties.Settings.Default.DownloadsPathRelativeProgramDataPath);

		public string ValteMexAppDataPath => Path.Combine(GetAppData(), ValteMexDefaultDirectoryName);

		public string ValteMexCommonProgramFilesPath =>
			Path.Combine(GetCommonProgramFiles(), ValteMexDefaultDirectoryName);

		public string TransformToLocalInstallersPath(DownloadResource resource)
		{
			// Without a URI there is no file name to build a path from, so callers get an empty
			// string.
			if (resource.Uri == null)
			{
				return string.Empty;
			}

			if (!directory.Exists(InstallersLocation))
			{
				logger.Debug("Installers directory does not exist in ProgramData. Creating.");
				directory.CreateDirectory(InstallersLocation);
			}

			var locationWithOldFormatFileName = Path.Combine(InstallersLocation, resource.Uri.GetFileName());
			var fileName = resource.Uri.GetFileName();
			// When no prefix applies, the full name equals the plain name and GetFullPath returns
			// the old-format path unchanged.
			var fullFileName = CanConvertToFullName(resource) ? GetFullFileName(resource, fileName) : fileName;

			// Passing the resource checksum lets an already downloaded, verified file under the
			// old name be reused instead of the prefixed path.
			return GetFullPath(locationWithOldFormatFileName, fullFileName, resource.Checksum);
		}

		public string TransformToCustomInstallersPath(DownloadResource resource, string customInstallerLocation)
		{
			var locationWithOldFormatFileName = string.Empty;
			if (resource.Uri != null)
			{
				var fileName = Path.GetFileName(resource.Uri.LocalPath);
				locationWithOldFormatFileName = Path.Combine(customInstallerLocation, fileName);
			}

			return GetFullPath(locationWithOldFormatFileName, resource);
		}

		public string TransformToDownloadInstallersPath(DownloadResource resource)
		{
			var locationWithOldFormatFileName = Path.Combine(DownloadsLocation, resource.Uri.GetFileName());
			return GetFullPath(locationWithOldFormatFileName, resource);
		}

		public string TransformIfProductTransformedAfterLicenseApplied(string fileName)
		{
			foreach (var transformedProducts in transformedProductsMapping)
			{
				// Only the first matching key is replaced, and only its first occurrence; for
				// example "x-vman.msi" becomes "x-VIM.msi".
				if (CultureInfo.CurrentCulture.CompareInfo.IndexOf(fileName, transformedProducts.Key, CompareOptions.IgnoreCase) >= 0)
				{
					var index = fileName.IndexOf(transformedProducts.Key, StringComparison.InvariantCultureIgnoreCase);
					var transformedFileName = fileName.Remove(index, transformedProducts.Key.Length).Insert(index, transformedProducts.Value);
					logger.Debug($"Transform file name: {fileName} to :{transformedFileName} because of transformation from {transformedProducts.Key} to {transformedProducts.Value}");
					return transformedFileName;
				}
			}

			return fileName;
		}

		public string GetOldFormatFileName(string filename)
		{
			return GetOldFormatFileNameInternal(filename);
		}

		internal static string GetOldFormatFileNameInternal(string filename)
		{
			// For example "NTA-4.4.0-setup-x64.msi" splits into four parts and yields
			// "setup-x64.msi"; a name with at most one hyphen is returned unchanged.
			var parts = filename.Split(FullFileNameSeparator);

			if (parts.Length > 2)
			{
				filename = string.Join(FullFileNameSeparator.ToString(), parts.Skip(2));
			}

			return filename;
		}

		private string GetFullPath(string filePath, DownloadResource downloadResource)
		{
			// With no checksum, the three-argument overload never keeps an existing old-format
			// file, so it returns the prefixed path whenever a prefix applies.
			const string installerChecksum = null;

			Require.NotNull(filePath);

			Require.NotEmpty(filePath);

			// An empty full name makes GetFullPath return filePath as it stands.
			var fullInstallerName = CanConvertToFullName(downloadResource) ? GetFullFileName(downloadResource, Path.GetFileName(filePath)) : string.Empty;

			return GetFullPath(filePath, fullInstallerName, installerChecksum);
		}

		private string GetFullFileName(DownloadResource downloadResource, string fileNameWithExt)
		{
			if (OriginalFilenameShouldBeUsed(downloadResource.ResourceType, fileNameWithExt))
			{
				return fileNameWithExt;
			}

			// new Version throws if ProductVersion is not a dotted number; CanConvertToFullName
			// only rules out empty and "0.0".
			if (NewNtaIncludesOld4125Installer(downloadResource.ProductId, new Version(downloadResource.ProductVersion), downloadResource.Uri))
			{
				return FormattedNtaFileName(fileNameWithExt);
			}

			return FormattedFileName(downloadResource.ProductId, downloadResource.ProductVersion, fileNameWithExt);
		}

		private bool NewNtaIncludesOld4125Installer(
			string packageId,
			Version packageVersion,
			Uri path)
		{
			// NTA packages from 4.4 up whose URI path contains the 4.2.3.4125 msi or zip name are
			// prefixed with that fixed version rather than the package version.
			return packageId == NtaProductId
			       && packageVersion >= ntaVersion44
			       && (path.AbsolutePath.Contains(nta_4_2_3_4125_MsiFileName) 
			           || path.AbsolutePath.Contains(nta_4_2_3_4125_ZipFileName));
		}

		public string GetFullFileName(ProductModel parentModel, InstallerModel installerModel)
		{
			var fileName = installerModel.Repository.GetFileName();

			// Unlike the resource overload, this one does not treat version 0.0 as missing.
			if (OriginalFilenameShouldBeUsed(installerModel.InstallType, fileName) ||
			    productIdsToExclude.Contains(parentModel.Id))
			{
				return fileName;
			}

			if (NewNtaIncludesOld4125Installer(parentModel.Id, parentModel.Version, installerModel.Repository))
			{
				return FormattedNtaFileName(fileName);
			}

			return FormattedFileName(parentModel.Id, parentModel.Version.ToString(), fileName);
		}

		private static bool OriginalFilenameShouldBeUsed(ResourceType resourceType, string fileName)
		{
			// Source resources and .dll or .cab files, matched ignoring case, keep their
			// downloaded names.
			return ResourceType.Source.Equals(resourceType) ||
			       fileName.EndsWith(".dll", StringComparison.InvariantCultureIgnoreCase) ||
			       fileName.EndsWith(".cab", StringComparison.InvariantCultureIgnoreCase);
		}

		private string FormattedNtaFileName(string fileName)
		{
			// For example, "NTA-4.2.3.4125-ValteMex-Orion-NTA.msi".
			return $"{NtaProductId}{FullFileNameSeparator}{nta_4_2_3_4125_Version}{FullFileNameSeparator}{fileName}";
		}

		private static string FormattedFileName(string id, string version, string fileName)
		{
			// For example ("ABC", "1.2", "setup.msi") gives "ABC-1.2-setup.msi".
			return $"{id}{FullFileNameSeparator}{version}{FullFileNameSeparator}{fileName}";
		}

		private bool CanConvertToFullName(DownloadResource downloadResource)
		{
			return !string.IsNullOrEmpty(downloadResource.ProductId) &&
			       !string.IsNullOrEmpty(downloadResource.ProductVersion) &&
			       !defaultProductVersion.Equals(downloadResource.ProductVersion) && 
			       !productIdsToExclude.Contains(downloadResource.ProductId);
		}

		private string GetFullPath(string filePath, string fullInstallerName, string installerChecksum = null)
		{
			var fullPath = filePath;

			var installerName = Path.GetFileName(filePath);
			var directoryPath = Path.GetDirectoryName(filePath);

			// Nothing to rename when there is no full name or it already equals the file's name,
			// ignoring case.
			if (string.IsNullOrEmpty(fullInstallerName) ||
			    fullInstallerName.Equals(installerName, StringComparison.InvariantCultureIgnoreCase))
			{
				return fullPath;
			}

			// The old-format path is kept only if no prefixed file exists beside it yet, the old
			// file exists and its checksum matches; these checks use File directly, not the
			// injected directory.
			if (!File.Exists(Path.Combine(directoryPath, fullInstallerName)) &&
			    File.Exists(fullPath) &&
			    !string.IsNullOrEmpty(installerChecksum) &&
			    checksumVerifier.IsChecksumCorrect(fullPath, installerChecksum))
			{
				return fullPath;
			}

			// Otherwise the prefixed name goes in the same directory as filePath, whether or not
			// that file exists yet.
			return Path.Combine(directoryPath, fullInstallerName);
		}

		private string GetCommonAppData()
		{
			return environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
		}

		private string GetAppData()
		{
			return environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
		}

		private string GetCommonProgramFiles()
		{
			return environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFilesX86);
		}
	}
}
