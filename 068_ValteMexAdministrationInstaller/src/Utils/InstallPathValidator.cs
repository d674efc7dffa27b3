/*
 * Classifies an install path as one InstallPathValidatorResult by running ordered checks and
 * stopping at the first that fails: relative path, characters outside the ANSI code page, drive
 * root, CD-ROM or network drive, read-only drive, and finally whether the root is a present
 * logical drive. The path arrives with the trailing backslash that the constructor in the other
 * part of this class appends, and the read-only test is handed to its folderAttributesDetector.
 * Any exception is logged and yields Invalid.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using ValteMex.Logging;

namespace ValteMex.Administration.Installer.Utils
{
    public partial class InstallPathValidator
    {
        private static readonly Log log = new Log();

        public virtual InstallPathValidatorResult Validate()
        {
            try
            {
                // A path containing "..\" is treated as relative even when it is rooted, so
                // "C:\a\..\b\" returns IsRelative.
                if (!Path.IsPathRooted(InstallPath) || InstallPath.Contains(@"..\"))
                {
                    log.Debug($"Path '{InstallPath}' is relative. Not supported");
                    return InstallPathValidatorResult.IsRelative;
                }

                string fullPath = Path.GetFullPath(InstallPath);

                Encoding encoding = Encoding.GetEncoding(1252); // code page 1252 - extended ANSI
                byte[] convertedPathBytes = Encoding.Convert(Encoding.Unicode, encoding, Encoding.Unicode.GetBytes(fullPath));
                string convertedPath = encoding.GetString(convertedPathBytes);
                // The round trip through code page 1252 changes any character that page cannot
                // hold. The second test also rejects characters that survive the round trip but
                // lie above 255, such as the euro sign.
                if (!string.Equals(fullPath, convertedPath, StringComparison.Ordinal) ||
                    fullPath.Any(chr => chr > 255) // anything above code point 255 is definitely non-ANSI
                   )
                {
                    log.Debug($"Full path '{fullPath}' is non-ANSI ('{convertedPath}'). Not supported");
                    return InstallPathValidatorResult.NonAnsi;
                }

                string root = Path.GetPathRoot(fullPath);
                // Because of the appended backslash, an input of "C:" becomes "C:\", which equals
                // its own root and returns InRoot.
                if (string.Equals(root, fullPath, StringComparison.OrdinalIgnoreCase))
                {
                    log.Debug($"Path '{InstallPath}' is in root. Not supported");
                    return InstallPathValidatorResult.InRoot;
                }

                var rootInfo = new DriveInfo(root);
                if (rootInfo.DriveType == DriveType.CDRom)
                {
                    return InstallPathValidatorResult.CDRom;
                }

                if (rootInfo.DriveType == DriveType.Network)
                {
                    return InstallPathValidatorResult.Network;
                }

                if (folderAttributesDetector.IsDriveReadOnly(root))
                {
                    return InstallPathValidatorResult.ReadOnlyDrive;
                }

                // The root is compared ignoring case, so "c:\" matches the "C:\" that
                // GetLogicalDrives reports.
                return
                    Directory.GetLogicalDrives()
                             .Contains(root, StringComparer.OrdinalIgnoreCase)
                        ? InstallPathValidatorResult.Valid
                        : InstallPathValidatorResult.Invalid;
            }
            catch (Exception ex)
            {
                log.Info($"Invalid install path: {InstallPath}\r\n {ex}");
            }

            log.Warn($"Problem trying to validate Install Path '{InstallPath}'");
            return InstallPathValidatorResult.Invalid;
        }
    }
}
