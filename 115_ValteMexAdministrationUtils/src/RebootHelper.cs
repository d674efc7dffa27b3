/*
 * Registers commands to run at logon through the HKLM Run and RunOnce keys, and can restart the
 * local machine immediately. AddRunOnceKey goes through a batch file whose path becomes the
 * registry value, while AddRunOnceKeyCommand writes the given command text directly.
 * RebootComputer calls InitiateSystemShutdown through P/Invoke and logs the Win32 error code if
 * the call fails.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.Utils
{
    public class RebootHelper : IRebootHelper
    {
        public RebootHelper(Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            log = loggerFactory(GetType());
        }

        /// <summary>
        /// Writes a .bat file with the helper command line under
        /// CommonApplicationData\ValteMex\Installers, then registers that file under the HKLM Run
        /// key.
        /// </summary>
        public void AddRunOnceKey(string fileName, string arguments, string installHelperPath)
        {
            Require.NotEmpty(fileName, nameof(fileName));
            Require.NotNull(arguments, nameof(arguments));
            Require.NotEmpty(installHelperPath, nameof(installHelperPath));

            var registryKey = "HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run";
            // The tick count makes the name differ between calls. The same name becomes the
            // registry value name, part of the batch file name, and the helper's first argument.
            var valueName = "OrionInstallHelper-" + DateTime.Now.Ticks;
            // For example, helper C:\h.exe, file setup.exe and arguments /q produce "C:\h.exe"
            // OrionInstallHelper-N "setup.exe" "/q".
            var content = string.Format("\"{0}\" {1} \"{2}\" \"{3}\"", installHelperPath, valueName, fileName, arguments);
            var batFile = GetBatFilePath(valueName);
            // WriteAllText does not create folders, so the Installers directory must already
            // exist; otherwise DirectoryNotFoundException is thrown before any registry change is
            // made.
            File.WriteAllText(batFile, content);

            log.Info($"Creating Run Once Key with command line: {batFile}");
            Microsoft.Win32.Registry.SetValue(registryKey, valueName, batFile);
        }

        public void AddRunOnceKeyCommand(string valueName, string content)
        {
            // Unlike the method above, this writes the content itself as the command, with no
            // batch file and no argument checks.
            var registryKey = "HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\RunOnce";
            log.Info($"Creating Run Once Key {valueName} with content: {content}");
            Microsoft.Win32.Registry.SetValue(registryKey, valueName, content);
        }

        private static string GetBatFilePath(string valueName)
        {
            var commonApplicationDataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            var batFileName = Path.Combine(commonApplicationDataPath, "ValteMex\\Installers");
            batFileName = Path.Combine(batFileName, "Autorun-" + valueName + ".bat");
            return batFileName;
        }

        public void RebootComputer()
        {
            log.Info("Rebooting computer...");
            int result = InitiateSystemShutdownA("127.0.0.1", null, 0, 1, 1);

            // Zero means failure. SetLastError on the import is what lets GetLastWin32Error return
            // the failing call's error code.
            if (result == 0)
            {
                var error = Marshal.GetLastWin32Error();
                log.Error($"Failed to shutdown. InitiateSystemShutdownA returned \"{error}\".");
            }
        }

        [DllImport("advapi32.dll", EntryPoint = "InitiateSystemShutdown", SetLastError = true)]
        private static extern int InitiateSystemShutdownA(string lpMachineName, string lpMessage, int dwTimeout, int bForceAppsClosed, int bRebootAfterShutdown);

        private readonly ILogger log;
    }
}
