using System;
using System.Diagnostics;
using System.EnterpriseServices.Internal;
using System.IO;
using System.Reflection;

namespace ValteMex.Orion.Installer
{
    public class CompatibilityManager
    {
        private const string FrameworkAssemblyName = "ValteMex.Compatibility.Framework.dll";
        /// <summary>
        /// The folder name fixes one assembly version and public key token, so a copy registered
        /// under any other version or token is not found here and counts as 0.0.0.0.
        /// </summary>
        private const string GacFilePath = @"%windir%\Microsoft.NET\assembly\GAC_MSIL\ValteMex.Compatibility.Framework\v4.0_1.0.0.0__896855f1e425377e\ValteMex.Compatibility.Framework.dll";

        private string GetEmbeddedAssemblyPath()
        {
            string executableFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            return Path.Combine(executableFolder, FrameworkAssemblyName);
        }

        private Version GetFileVersionOfEmbeddedAssembly()
        {
            var filePath = GetEmbeddedAssemblyPath();

            var fileInfo = new FileInfo(filePath);
            if (!fileInfo.Exists)
                throw new FileNotFoundException("Compatibility Framework assembly was not found", filePath);

            // Version's constructor parses the file version string, so a file whose version
            // resource is missing or malformed throws here.
            return new Version(FileVersionInfo.GetVersionInfo(fileInfo.FullName).FileVersion);
        }

        private Version GetFileVersionOfAssemblyInGac()
        {
            var fileInfo = new FileInfo(Environment.ExpandEnvironmentVariables(GacFilePath));
            if (!fileInfo.Exists)
                return new Version(0, 0, 0, 0);

            return new Version(FileVersionInfo.GetVersionInfo(fileInfo.FullName).FileVersion);
        }

        public void Initialize()
        {
            var gacVersion = GetFileVersionOfAssemblyInGac();
            var embeddedVersion = GetFileVersionOfEmbeddedAssembly();

            if (embeddedVersion > gacVersion)
            {
                // Register assembly file to the GAC
                var publish = new Publish();
                publish.GacInstall(GetEmbeddedAssemblyPath());
            }
        }
    }
}
