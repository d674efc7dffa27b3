using System;

namespace TelneLor
{
    /// <summary>
    /// Checks the Gen4 licensing assembly's file before it is trusted, the same way as
    /// LicensingFrameworkChecker: Gen4 is signed with the same key (public key token
    /// 0bdb206719860e1f, 153's ThisAssembly.PublicKeyToken). Any failed check reports the path and
    /// kills the current process.
    /// </summary>
    public class LicensingGen4Checker
    {
        public static void CheckLicensingGen4(string pathToAssembly, Action<string> failedAction)
        {
            LicensingFrameworkChecker.CheckLicensingFramework(pathToAssembly, failedAction);
        }
    }
}
