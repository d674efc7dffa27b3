using System;
using System.IO;

namespace ValteMex.Orion.Licensing.LocalLeases
{
    /// <summary>
    /// The lease package of this machine, kept in the licensing folder under common application data.
    /// </summary>
    public class LeaseStoreFile : ILeaseStoreFile
    {
        private const string FileName = "LicenseLeases.xml";

        public string GetMachineStorePath()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ValteMex", "Orion", "Licensing", FileName);
        }

        public bool Exists() => File.Exists(GetMachineStorePath());

        public Stream OpenRead() => File.OpenRead(GetMachineStorePath());

        public Stream OpenWrite()
        {
            var path = GetMachineStorePath();
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            return File.Create(path);
        }
    }
}
