/*
 * Environment queries: the directory of the entry assembly, and whether a Windows Installer
 * installation is currently in progress.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;

namespace ValteMex.Administration.Utils
{
    public static class EnvironmentUtils
    {        
        public static  string GetExecutingDirectory()
        {
            var asm = Assembly.GetEntryAssembly();
            // Without an entry assembly, as when managed code is hosted from unmanaged code, the
            // AppDomain base directory is used instead.
            return asm == null
                       ? AppDomain.CurrentDomain.BaseDirectory
                       : Path.GetDirectoryName(asm.ManifestModule.FullyQualifiedName);
        }

        public static bool IsAnotherInstallationRunning()
        {
            try
            {
                // Opening the Windows Installer's global mutex succeeds only while that mutex
                // exists. Any failure, including access denied, is read as no installation
                // running.
                using (Mutex.OpenExisting(@"Global\_MSIExecute"))
                {
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
