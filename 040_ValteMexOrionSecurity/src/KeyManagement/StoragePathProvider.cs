/*
 * Resolves the key storage directory as the common application data folder plus a fixed relative
 * path. The path is computed on first read and cached in a field for later reads.
 */
using System;
using System.IO;

namespace ValteMex.Orion.Security.KeyManagement
{
    internal class StoragePathProvider : IStoragePathProvider
    {
        internal const string RelativePath = @"ValteMex\KeyStorage\CryptoHelper";

        private string directory;

        public string Directory
        {
            get
            {
                if (this.directory == null)
                {
                    this.directory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), RelativePath);
                }

                return this.directory;
            }
        }
    }
}
