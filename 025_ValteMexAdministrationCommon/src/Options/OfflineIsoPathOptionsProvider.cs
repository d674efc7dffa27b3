/*
 * Derives offline-install options from the location of the online installer executable.
 * TryLoadOptions asks PowerShell for the disk image mounted on the executable's drive. It then
 * fills one shared OfflineIsoPathOptions with OFFLINEEXE, subInstallersPath, ProductStage and
 * ProductStageNumberOverride. File system, path and PowerShell access go through injected
 * wrappers, and CreateInstance wires in the concrete ones. The stage and its number are parsed
 * from the image file name, or from the executable's name when the image path is null, with RTM 1
 * as the fallback.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using ValteMex.Administration.Common;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Utils.Logger;
using ValteMex.Administration.Utils.Wrappers.PowerShellHelpers;
using ValteMex.ReleaseManagement.Model;
using SystemInterface.IO;
using SystemWrapper.IO;

namespace ValteMex.Administration.Common.Options
{
    public class OfflineIsoPathOptionsProvider
    {
        private static readonly ValteMexLogAdapter log = new ValteMexLogAdapter(typeof(OfflineIsoPathOptionsProvider));
        private readonly IPowerShellWrapper powerShellWrapper;
        private readonly IDirectory directory;
        private readonly IPath path;
        private readonly OfflineIsoPathOptions options;

        /// <summary>
        /// Wires in the concrete PowerShell, directory and path wrappers.
        /// </summary>
        public static OfflineIsoPathOptionsProvider CreateInstance()
        {
            return new OfflineIsoPathOptionsProvider(new PowerShellWrapper(), new DirectoryWrap(), new PathWrap());
        }

        public OfflineIsoPathOptionsProvider(IPowerShellWrapper powerShellWrapper, IDirectory directory, IPath path)
        {
            Require.NotNull(powerShellWrapper);
            Require.NotNull(directory);
            Require.NotNull(path);

            this.directory = directory;
            this.path = path;
            this.powerShellWrapper = powerShellWrapper;
            options = new OfflineIsoPathOptions();
        }

        public bool TryLoadOptions(string onlineExePath, out OfflineIsoPathOptions offlineIsoPathOptions)
        {
            // The out parameter receives the provider's single options instance before any check
            // runs. A false result still returns that instance, and repeated calls reuse it.
            offlineIsoPathOptions = options;

            if (string.IsNullOrEmpty(onlineExePath))
            {
                log.Info("INSTALLEREXE option is empty.");
                return false;
            }

            string onlineExeDir = path.GetDirectoryName(onlineExePath);
            if (string.IsNullOrEmpty(onlineExeDir))
            {
                log.Warn("Could not get INSTALLEREXE directory path.");
                return false;
            }

            // The first character of the directory is used as the drive letter, so a rooted path
            // such as "D:\setup" gives 'D'.
            string imagePath = powerShellWrapper.GetDiskImagePath(onlineExeDir[0]);
            AddOfflineIsoFileNameToValues(onlineExeDir, imagePath);
            AddSubInstallersValue(onlineExeDir);
            SetProductStageFromFileName(imagePath, onlineExePath);

            return true;
        }

        private void AddOfflineIsoFileNameToValues(string onlineExeDir, string imagePath)
        {
            // An OFFLINEEXE value that is already present and not empty is kept, and nothing is
            // computed.
            if (options.Values.TryGetValue("OFFLINEEXE", out string value) && !string.IsNullOrEmpty(value))
            {
                log.Info("Offline Installer Path option was provided via command line. Skipping calculating.");
                return;
            }
            char driveLetter = onlineExeDir[0];
            if (string.IsNullOrEmpty(imagePath))
            {
                log.WarnFormat("Could not find image path of mounted Orion Installer (drive {0})", driveLetter);
                return;
            }
            
            options.Values.Add("OFFLINEEXE", imagePath);
        }

        private void AddSubInstallersValue(string onlineExeDir)
        {
            if (options.Values.TryGetValue("subInstallersPath", out string value) && !string.IsNullOrEmpty(value))
            {
                log.Info("Subinstallers Path Name option was provided via command line. Skipping calculating.");
                return;
            }

            // The subinstallers folder is looked for beside the online executable, and its path is
            // recorded only if the folder exists.
            string subInstallersPath = path.Combine(onlineExeDir, OfflineBuilderConstraints.SubInstallersDirectoryName);
            if (!directory.Exists(subInstallersPath))
            {
                log.Warn("Path to SubInstallers directory " + subInstallersPath + " do not exist.");
                return;
            }

            options.Values.Add("subInstallersPath", subInstallersPath);
        }

        private void SetProductStageFromFileName(string imagePath, string onlineExePath)
        {
            // When imagePath is null, the stage is read from the executable's own file name
            // instead.
            var filePath = imagePath ?? onlineExePath;
            try
            {
                // If parsing throws for any reason, RTM with stage number 1 is stored and the load
                // goes on.
                ParseStageAndNumber(filePath,out var productStage, out var stageNumber);
                options.Values["ProductStage"] = productStage;
                options.Values["ProductStageNumberOverride"]=stageNumber;
            }
            catch (Exception ex)
            {
                log.Error("Exception while parsing product stage from filename (" + filePath + "), RTM will be used:", ex);
                options.Values["ProductStage"] =  ProductStage.Rtm.ToString();
                options.Values["ProductStageNumberOverride"] = "1";
            }
        }

        private void ParseStageAndNumber(string imagePath,out string productStage, out string stageNumber)
        {
            // The stage token is the last segment after '.' or '-'. For "Setup-v1.rc2.iso" the
            // name without its extension splits into "Setup", "v1" and "rc2", so the token is
            // "rc2". The regex then gives the letters "rc" and the digits "2".
            var stageName = System.IO.Path.GetFileNameWithoutExtension(imagePath).Split('.', '-').Last();
            var stageStringRegex = new Regex(@"([a-zA-Z]+)([0-9]+)?");
            var match = stageStringRegex.Match(stageName);
            // The stored stage keeps the casing used in the file name. A token without digits,
            // such as "rc", gets number 1. If the letters match no ProductStage name, RTM 1 is
            // used.
            if (Enum.TryParse(match.Groups[1].Value, true, out ProductStage stage))
            {
                productStage = match.Groups[1].Value;
                stageNumber = int.TryParse(match.Groups[2].Value, out var _) ? match.Groups[2].Value : "1";
                log.Info("Loaded product stage from filename (" + imagePath  + "): " + productStage + " " + stageNumber);
                return;
            }
            
            productStage = ProductStage.Rtm.ToString();
            stageNumber = "1";
            log.Info("Can`t read product stage from filename (" + imagePath + "), setting RTM");
        }
    }
}
