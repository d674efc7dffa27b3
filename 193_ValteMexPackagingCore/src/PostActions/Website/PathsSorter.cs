/*
 * Orders file paths so that files sharing a base name, differing only by a trailing dotted
 * version, come out in ascending numeric version order. Groups follow the order in which each base
 * name first appears.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace ValteMex.Packaging.Core.PostActions.Website
{
    internal class PathsSorter : IPathsSorter
    {
        /// <summary>
        /// Matches a dot followed by one to four dot-separated numbers at the end of the name.
        /// "Site.1.10" yields version "1.10" and id "Site"; a name with no such suffix has no
        /// version.
        /// </summary>
        private static readonly Regex versionRegex = new Regex(@"\.(\d+(?:\.\d+){0,3})$");

        public IEnumerable<string> OrderByVersion(IEnumerable<string> filePaths)
        {
            return filePaths
                .Select(filePath => new
                {
                    filePath,
                    fileName = Path.GetFileNameWithoutExtension(filePath)
                })
                .Select(e => new
                {
                    e,
                    version = GetVersionString(e.fileName)
                })
                .Select(e => new
                {
                    e,
                    id = GetId(e.e.fileName, e.version)
                })
                .Select(e => new
                {
                    e.id,
                    e.e.version,
                    e.e.e.filePath
                })
                .GroupBy(x => x.id)
                .SelectMany(g => g.OrderBy(x => ParseVersion(x.version))
                    .Select(x => x.filePath));
        }

        private static string GetId(string fileName, string version)
        {
            if (version == null)
            {
                return fileName;
            }

            // Cuts off the version and the dot before it: "Site.1.10" (9 characters) minus "1.10"
            // (4) minus 1 leaves "Site".
            return fileName.Substring(0, fileName.Length - version.Length - 1);
        }

        private static string GetVersionString(string fileName)
        {
            Match m = versionRegex.Match(fileName);
            if (!m.Success)
            {
                return null;
            }

            return m.Groups[1].Value;
        }

        private static Version ParseVersion(string version)
        {
            Version parsed;

            if (version != null && Version.TryParse(version, out parsed))
            {
                return parsed;
            }

            return new Version();
        }
    }
}
