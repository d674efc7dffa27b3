/*
 * Launches the updater from its freshly made shadow copy rather than its installed location: Start
 * refreshes the copy, creates a process through the provider, gives it start info that points at
 * the copy path with the installer path and optional arguments, starts it and returns it without
 * waiting.
 */
using System;
using System.Diagnostics;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Utils.System;

namespace ValteMex.Administration.Utils.Update
{
	public class UpdaterProcessExecutor : IUpdaterProcessExecutor
	{
		private readonly ILogger logger;
		private readonly IProcessProvider processProvider;
		private readonly IUpdaterCopyHandler updaterCopyHandler;

		public UpdaterProcessExecutor(Func<Type, ILogger> loggerFactory, IProcessProvider processProvider,
			IUpdaterCopyHandler updaterCopyHandler)
		{
			Require.NotNull(loggerFactory, "loggerFactory");
			Require.NotNull(processProvider, "processProvider");
			Require.NotNull(updaterCopyHandler, "updaterCopyHandler");

			this.processProvider = processProvider;
			this.updaterCopyHandler = updaterCopyHandler;

			logger = loggerFactory(GetType());
		}

		public IProcess Start(string swaMsiInstallerPath, params string[] optionalParams)
		{
			// The copy must exist before the process starts, because the start info points at the
			// copy path.
			updaterCopyHandler.CreateCopy();
			return StartUpdaterProcess(swaMsiInstallerPath, optionalParams);
		}

		private IProcess StartUpdaterProcess(string swaMsiInstallerPath, string[] optionalParams)
		{
			IProcess process = CreateUpdaterProcess(swaMsiInstallerPath, optionalParams);

			logger.Info("Starting updater process." +
				" Running: " + process.StartInfo.FileName + " " + process.StartInfo.Arguments);
			process.Start();
			logger.Info("Updater process started.");

			return process;
		}

		private IProcess CreateUpdaterProcess(string swaMsiInstallerPath, string[] optionalParams)
		{
			IProcess process = processProvider.CreateProcess();
			process.StartInfo = GetStartInfo(swaMsiInstallerPath, optionalParams);
			return process;
		}

		private ProcessStartInfo GetStartInfo(string swaMsiInstallerPath, string[] optionalParams)
		{
			string arguments = GetArguments(swaMsiInstallerPath, optionalParams);

			// With UseShellExecute false the file is started directly as an executable rather than
			// through the shell.
			return new ProcessStartInfo
			{
				FileName = updaterCopyHandler.UpdaterCopyPath,
				Arguments = arguments,
				UseShellExecute = false
			};
		}

		/// <summary>
		/// Example: a path "x.msi" with params "/a" gives "/a /InstallerPath="x.msi"". The path is
		/// quoted, so a path containing spaces stays a single argument.
		/// </summary>
		private string GetArguments(string swaMsiInstallerPath, string[] optionalParams)
		{
			// With no optional params the join would leave a leading space, so the installer
			// argument is returned on its own.
			if (optionalParams.Length == 0)
			{
				return string.Format("/InstallerPath=\"{0}\"", swaMsiInstallerPath);
			}

			// Optional params are joined as given, so any that contain spaces must already be
			// quoted by the caller.
			return string.Join(" ", optionalParams) + " /InstallerPath=\"" + swaMsiInstallerPath + "\"";
		}
	}
}
