/*
 * Resolves a package file name to an existing, non-empty file under a fixed Installers folder in
 * the common application data directory, and refuses names that would leave that folder. Checks
 * run in a fixed order: blank name, invalid characters, path escape, existence with a fallback to
 * the old-format name, then length. Each failing check throws a different exception type.
 */
using System;
using System.IO;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using SystemInterface.IO;

namespace ValteMex.Administration.Utils
{
	public class FileDownloadUtils : IFileDownloadUtils
	{
		private const string rootPackageFolder = "ValteMex\\Installers";
		private readonly ILogger log;
		private readonly IInstallerPathsProvider installerPathsProvider;
		private readonly IFileInfoFactory fileInfoFactory;
		private readonly IPath pathServices;
		private readonly IHostConfiguration hostConfiguration;

		public FileDownloadUtils(IInstallerPathsProvider installerPathsProvider, IFileInfoFactory fileInfoFactory, IPath pathServices, IHostConfiguration hostConfiguration, Func<Type, ILogger> loggerFactory)
		{
			Require.NotNull(installerPathsProvider, "installerPathsProvider");
			Require.NotNull(fileInfoFactory, "fileInfoFactory");
			Require.NotNull(pathServices, "pathServices");
			Require.NotNull(hostConfiguration, "hostConfiguration");
			Require.NotNull(loggerFactory, "loggerFactory");
			this.installerPathsProvider = installerPathsProvider;
			this.fileInfoFactory = fileInfoFactory;
			this.pathServices = pathServices;
			this.hostConfiguration = hostConfiguration;
			// The logger is created for the runtime type, so subclasses log under their own type.
			this.log = loggerFactory(GetType());
		}

		public string GetValidPackageFilePath(string filename)
		{
			string rootDirectory;
			string filePath;
			IFileInfo fileInfo;
			if (string.IsNullOrWhiteSpace(filename))
			{
				string message = "Package file name is 'null' or 'white space'.";
				throw new ArgumentNullException("filename", message);
			}
			// The whole name is checked for invalid path characters and only its last segment for
			// invalid file name characters, so a name such as "sub\pkg.zip" passes.
			if (filename.IndexOfAny(this.pathServices.GetInvalidPathChars()) != -1 || this.pathServices.GetFileName(filename).IndexOfAny(this.pathServices.GetInvalidFileNameChars()) != -1)
			{
				this.log.DebugFormat("Package file name \"{0}\" contains invalid characters.", new object[]
				{
					filename
				});
				throw new ArgumentException("Package file contains one or more of the invalid characters.", "filename");
			}
			rootDirectory = this.pathServices.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ValteMex\\Installers");
			filePath = this.pathServices.Combine(rootDirectory, filename);
			// Both paths are normalised with GetFullPath and the root gets a trailing separator.
			// As a result "..\x.zip" resolves outside and is refused, and a sibling folder such as
			// "Installers2" cannot match by prefix. An absolute filename replaces the root in
			// Combine and is refused too; case is ignored.
			if (!this.pathServices.GetFullPath(filePath).StartsWith(this.pathServices.GetFullPath(rootDirectory) + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
			{
				this.log.DebugFormat("Package file path \"{0}\" has to start with \"{1}\".", new object[]
				{
					filePath,
					rootDirectory
				});
				throw new NotSupportedException("Resolved package file path must be rooted to ValteMex known directory.");
			}
			fileInfo = this.fileInfoFactory.Create(filePath);
			if (!fileInfo.Exists)
			{
				this.log.DebugFormat("Package file path \"{0}\" does not exist.", new object[]
				{
					filePath
				});
				// The name is mapped to its old format by the paths provider and looked up in the
				// same root; if that file exists it replaces both the path and the file info.
				string oldFormatFileName = this.installerPathsProvider.GetOldFormatFileName(filename);
				string oldFilePath = this.pathServices.Combine(rootDirectory, oldFormatFileName);
				IFileInfo oldFileInfo = this.fileInfoFactory.Create(oldFilePath);
				if (oldFileInfo.Exists)
				{
					fileInfo = oldFileInfo;
					filePath = oldFilePath;
				}
				else
				{
					this.log.DebugFormat("Package file path \"{0}\" does not exist.", new object[]
					{
						oldFilePath
					});
					// Without an internet connection the message points the user to going online
					// or to the offline installer; otherwise the exception carries the new-format
					// path.
					if (!this.hostConfiguration.HasInternetConnection)
					{
						throw new FileNotFoundException("Installation files for ValteMex Platform are not available locally. Connect to the Internet to download the files automatically or use the offline installer.");
					}
					throw new FileNotFoundException("the failure during package file location", filePath);
				}
			}
			// An existing but zero-length file is rejected here; on success the returned path may
			// be the old-format one.
			if (fileInfo.Length <= 0L)
			{
				throw new EndOfStreamException(string.Format("The package file '{0}' is empty.", filePath));
			}
			return filePath;
		}
	}
}
