/*
 * Declares a WCF contract that returns package files by name: whole as a Stream, from a byte
 * offset, as a byte-array chunk, or as file info, plus an Echo operation.
 */
using System.IO;
using System.ServiceModel;
using ValteMex.Administration.Contract.Installer.WCF;

namespace ValteMex.Administration.Common.WCF
{
    [ServiceContract]
    public interface IFileTransferService
    {
        [OperationContract]
        string Echo(string data);

        /// <summary>
        /// Obsolete without the error flag only raises a warning, so existing callers still
        /// compile.
        /// </summary>
        [OperationContract]
        [System.Obsolete("use GetPackageFileFrom(...)")]
        byte[] GetPackageFileChunk(string filename, long offset, int length);

        [OperationContract]
        Stream GetPackageFile(string filename);

        [OperationContract]
        PackageFileInfo GetPackageFileInfo(string filename);

        [OperationContract]
        Stream GetPackageFileFrom(string filename, long offset);
    }
}
