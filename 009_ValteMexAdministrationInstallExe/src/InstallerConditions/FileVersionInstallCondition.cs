/*
 * Decides whether an installer may run by comparing a file's version on disk with the minimum
 * version in the condition model. CanBeInstalled expands the model's location, appends the file
 * name and asks the version checker for that file's version; no version allows installing,
 * otherwise installing is allowed only below the minimum.
 */
using System;
using System.IO;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Utils;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.InstallExecutor.InstallerConditions
{
    internal class FileVersionInstallCondition : IInstallerCondition
    {
        private readonly FileVersionCondition model;
        private readonly IFileVersionChecker versionChecker;
        private readonly IPathExpander pathExpander;

        public FileVersionInstallCondition(FileVersionCondition model, IFileVersionChecker versionChecker, IPathExpander pathExpander)
        {
            Require.NotNull(model, "model");
            Require.NotNull(versionChecker, "versionChecker");
            Require.NotNull(pathExpander, "pathExpander");

            this.model = model;
            this.versionChecker = versionChecker;
            this.pathExpander = pathExpander;
        }

        public ConditionResult CanBeInstalled()
        {
            string filePath = Path.Combine(pathExpander.ExpandPath(model.Location), model.Filename);
            Version version = versionChecker.GetFileVersion(filePath);
            if (version == null)
            {
                return ConditionResult.Allow;
            }

            // Example: a found version of 4.2.0 against a minimum of "4.3" gives Allow, while 4.3
            // or 4.3.1 gives NotAllow; the minimum string is parsed only when a file version was
            // found.
            return version < MakeVersionFromString(model.MinimumVersion) ? ConditionResult.Allow : ConditionResult.NotAllow;
        }

        private static Version MakeVersionFromString(string version)
        {
            try
            {
                // System.Version rejects null, empty or badly formed strings with different
                // exception types, and the catch turns each into one ArgumentException that names
                // the string.
                return new Version(version);
            }
            catch (Exception e)
            {
                throw new ArgumentException($"String {version} is not valid file version", e);
            }
        }
    }
}
