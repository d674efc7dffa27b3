/*
 * Maintains a shadow copy of the updater executable in a folder beside the entry assembly's
 * directory. Every path is derived on each call from the entry assembly location: the updater is
 * expected next to it, and the copy folder sits under that directory's parent. CreateCopy deletes
 * any earlier copy folder recursively and then lets the assembly copy handler rebuild it with the
 * updater and its dependencies.
 */
using System.IO;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using SystemInterface.IO;
using SystemInterface.Reflection;

namespace ValteMex.Administration.Utils.Update
{
	public class UpdaterCopyHandler : IUpdaterCopyHandler
	{
		private const string UpdaterExeName = "ValteMex.Administration.Updater.exe";
		private const string UpdaterCopyDirectory = "AdministrationServiceUpdater";

		private readonly IDirectoryInfoFactory directoryInfoFactory;
		private readonly IAssemblyCopyHandler assemblyCopyHandler;
		private readonly IAssembly assembly;
		private readonly ILogger logger;

		public UpdaterCopyHandler(IAssemblyCopyHandler assemblyCopyHandler, IDirectoryInfoFactory directoryInfoFactory,
			ILoggerFactory loggerFactory, IAssembly assembly)
		{
			Require.NotNull(directoryInfoFactory, "directoryInfoFactory");
			Require.NotNull(assemblyCopyHandler, "assemblyCopyHandler");
			Require.NotNull(loggerFactory, "loggerFactory");
			Require.NotNull(assembly, "assembly");

			this.directoryInfoFactory = directoryInfoFactory;
			this.assemblyCopyHandler = assemblyCopyHandler;
			this.assembly = assembly;

			logger = loggerFactory.Create(this);
		}

		public string UpdaterCopyPath
		{
			// Example: an entry assembly in C:\Svc\bin gives
			// C:\Svc\AdministrationServiceUpdater\ValteMex.Administration.Updater.exe.
			get { return Path.Combine(GetCopyDirectory().FullName, UpdaterExeName); }
		}

		public void CreateCopy()
		{
			string updaterPath = GetUpdaterPath();
			IDirectoryInfo copyDirectory = GetCopyDirectory();
			DeleteUpdaterShadowCopy(copyDirectory);
			assemblyCopyHandler.Copy(updaterPath, copyDirectory.FullName);
		}

		private void DeleteUpdaterShadowCopy(IDirectoryInfo copyDirectory)
		{
			logger.Debug("Trying to delete previous version of updater shadow copy.");
			// Deleting first keeps files of an earlier copy from lingering beside the new one.
			if (copyDirectory.Exists)
			{
				copyDirectory.Delete(true);
				logger.Debug("Updater shadow copy deleted.");
			}
		}

		private IDirectoryInfo GetSwaDirectory()
		{
			// Location is the entry assembly's file path, so its directory name is the folder that
			// holds it.
			string swaDirectoryPath = assembly.GetEntryAssembly().Location;
			return directoryInfoFactory.Create(Path.GetDirectoryName(swaDirectoryPath));
		}

		private string GetUpdaterPath()
		{
			return Path.Combine(GetSwaDirectory().FullName, UpdaterExeName);
		}

		private IDirectoryInfo GetCopyDirectory()
		{
			// The entry assembly must lie below a drive root, since the copy folder is placed in
			// the parent of its directory.
			string copyDirectoryPath = Path.Combine(GetSwaDirectory().Parent.FullName, UpdaterCopyDirectory);
			return directoryInfoFactory.Create(copyDirectoryPath);
		}
	}
}
