using System.IO;

namespace ValteMex.Administration.Utils
{
    /// <summary>
    /// Abstracts verifying a file catalog's signature and reporting whether unsigned catalogs are
    /// allowed.
    /// </summary>
    public interface IFileCatalog
    {
        bool AllowUnsigned { get; }
        void VerifySignature(FileInfo fileCatalog);
    }
}
