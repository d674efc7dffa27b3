/*
 * Holds process-wide installer logging settings: the shared installer log folder under the common
 * application data directory, and the Windows Installer log modes built from a fixed set plus
 * verbose flags when UseVerboseMsiLogging is on.
 */
using System;
using System.IO;
using Microsoft.Deployment.WindowsInstaller;

namespace ValteMex.Administration.InstallExecutor
{
    public class Settings
    {
        /// <summary>
        /// A static flag read each time LogModes is evaluated, so changing it affects later reads
        /// but not masks already obtained.
        /// </summary>
        public static bool UseVerboseMsiLogging { get; set; }

        /// <summary>
        /// Computed on every access from the common application data folder, with
        /// ValteMex\Logs\Installer appended.
        /// </summary>
        public static string InstallerLogFolder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"ValteMex\Logs\Installer");

        public static InstallLogModes LogModes
        {
            get
            {
                InstallLogModes logModes = InstallLogModes.FatalExit |
                                           InstallLogModes.Error |
                                           InstallLogModes.Warning |
                                           InstallLogModes.User |
                                           InstallLogModes.Info |
                                           InstallLogModes.FilesInUse |
                                           InstallLogModes.ResolveSource |
                                           InstallLogModes.OutOfDiskSpace |
                                           InstallLogModes.ActionStart |
                                           InstallLogModes.ActionData |
                                           InstallLogModes.Progress |
                                           InstallLogModes.CommonData |
                                           InstallLogModes.RMFilesInUse;
                // Verbose and ExtraDebug are added on top of the base set only when verbose MSI
                // logging is enabled; the base set is always included.
                if (UseVerboseMsiLogging)
                {
                    logModes |= InstallLogModes.Verbose | InstallLogModes.ExtraDebug;
                }

                return logModes;
            }
        }
    }
}
