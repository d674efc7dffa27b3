using System;
using System.IO;

namespace ValteMex.Administration.Downloader.Packaging
{
    /// <summary>
    /// An installed Orion package (opkg) as the install chain names it: product name, version and
    /// the installer file it came from.
    /// </summary>
    public class OrionPackageReference
    {
        public OrionPackageReference(string name, Version version, string fileName)
        {
            Name = name;
            Version = version;
            FileName = fileName;
        }

        public string Name { get; }

        public Version Version { get; }

        public string FileName { get; }

        /// <summary>
        /// The package id is the installer file name without its ".opkg" extension and without a
        /// trailing "-version"/"_version"/".version" part. Null when the file name is not an opkg file.
        /// </summary>
        public string GetOrionPackageId()
        {
            if (string.IsNullOrWhiteSpace(FileName) || !string.Equals(Path.GetExtension(FileName), ".opkg", StringComparison.OrdinalIgnoreCase))
                return null;

            var id = Path.GetFileNameWithoutExtension(FileName);
            if (Version != null)
            {
                foreach (var separator in new[] { "-", "_", "." })
                {
                    var suffix = separator + Version;
                    if (id.EndsWith(suffix, StringComparison.OrdinalIgnoreCase))
                        return id.Substring(0, id.Length - suffix.Length);
                }
            }
            return id;
        }
    }
}
