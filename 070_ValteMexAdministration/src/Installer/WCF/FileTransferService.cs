/*
 * Serves package files to remote WCF callers as whole streams, streams starting at an offset,
 * size-limited byte chunks, or file metadata. Each file operation first resolves the requested
 * name through GetValidPackageFilePath and then reads through the IFile and IFileInfoFactory
 * abstractions. Failures are logged with the operation name and rethrown, so the fault reaches the
 * caller. The one service instance handles concurrent calls and holds only readonly dependencies,
 * so calls share no mutable state.
 */
using System;
using System.IO;
using System.Linq;
using JetBrains.Annotations;
using ValteMex.Administration.Common.WCF;
using ValteMex.Administration.Contract.Installer.WCF;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Utils;
using SystemInterface.IO;

namespace ValteMex.Administration.Installer.WCF
{
    /// <summary>
    /// With a single instance and ConcurrencyMode.Multiple, calls run in parallel on one object, so
    /// per-call data must stay in locals. IncludeExceptionDetailInFaults sends exception details to
    /// the client, and UseSynchronizationContext=false keeps calls off any captured context.
    /// </summary>
    [System.ServiceModel.ServiceBehavior(
        InstanceContextMode = System.ServiceModel.InstanceContextMode.Single,
        IncludeExceptionDetailInFaults = true,
        AutomaticSessionShutdown = true,
        UseSynchronizationContext = false,
        ConcurrencyMode = System.ServiceModel.ConcurrencyMode.Multiple)]
    internal class FileTransferService : IFileTransferService
    {
        private readonly IFile file;
        private readonly IFileInfoFactory fileInfoFactory;
        private readonly ILogger logger;
        private readonly IFileDownloadUtils fileDownloadUtils;

        #region Constructors

        [UsedImplicitly]
        public FileTransferService(IFile file, IFileInfoFactory fileInfoFactory, IFileDownloadUtils fileDownloadUtils, Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(file, nameof(file));
            Require.NotNull(fileInfoFactory, nameof(fileInfoFactory));
            Require.NotNull(fileDownloadUtils, nameof(fileDownloadUtils));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.file = file;
            this.fileInfoFactory = fileInfoFactory;
            this.fileDownloadUtils = fileDownloadUtils;
            logger = loggerFactory(GetType());
        }

        #endregion

        #region Public

        public string Echo(string data)
        {
            // The payload is logged at debug level before reversal; for example, "abc" comes back
            // as "cba".
            logger.Debug($"Echo(Payload: '{data}')");

            // Simple ping response with reversed input data.
            return new string(data.Reverse().ToArray());
        }

        /// <summary>
        /// Retrieves chunk of bytes from a package file.
        /// </summary>
        /// <param name="filename">Name of the file</param>
        /// <param name="offset">Offset in the location of the file to start copying from</param>
        /// <param name="length">Maximum chunk size in bytes to retrieve</param>
        /// <returns>
        /// An array of bytes of a length equal to 'length'. On completely retrieved file is smaller than 'length'
        /// and returned array is shortened without trailing empty bytes. When all file is already retrieved
        /// returns an empty byte array.
        /// </returns>
        public byte[] GetPackageFileChunk(string filename, long offset, int length)
        {
            try
            {
                // The name is resolved to a full path before any access; every method in this
                // class does the same.
                var fileFullPath = fileDownloadUtils.GetValidPackageFilePath(filename);

                // The buffer is sized to the requested length up front, and a negative length
                // throws here, inside the try.
                var chunk = new byte[length];
                // The using block disposes the stream on every exit, including both early returns.
                using (var fileStream = file.OpenRead(fileFullPath).StreamInstance)
                {
                    fileStream.Seek(offset, SeekOrigin.Begin);
                    // Example: a 10-byte file with offset 8 and length 4 reads 2 bytes and returns
                    // a 2-byte array. An offset of 10 or more reads 0 and returns an empty array,
                    // which marks the end for the caller.
                    var bytesCopied = fileStream.Read(chunk, 0, length);
                    if (bytesCopied == 0)
                    {
                        return new byte[0];
                    }

                    if (bytesCopied < length) // at the file end
                    {
                        var half = new byte[bytesCopied];
                        // Only the bytes actually read are copied, so the result has no trailing
                        // zero padding.
                        Buffer.BlockCopy(chunk, 0, half, 0, bytesCopied);
                        return half;
                    }

                    return chunk;
                }
            }
            catch (Exception ex)
            {
                // The bare throw keeps the original stack trace after logging.
                logger.Error($"{nameof(GetPackageFileChunk)}", ex);
                throw;
            }
        }

        public Stream GetPackageFile(string filename)
        {
            try
            {
                var filePath = fileDownloadUtils.GetValidPackageFilePath(filename);
                // The opened stream is returned undisposed; responsibility for closing it passes
                // to whoever consumes the response.
                return file.OpenRead(filePath).StreamInstance;
            }
            catch (Exception ex)
            {
                logger.Error($"{nameof(GetPackageFile)}({filename})", ex);
                throw;
            }
        }

        public Stream GetPackageFileFrom(string filename, long offset)
        {
            try
            {
                var filePath = fileDownloadUtils.GetValidPackageFilePath(filename);
                var stream = file.OpenRead(filePath).StreamInstance;
                // Setting Position past the end does not fail; reads then return nothing. A
                // negative offset throws, and the handler below logs and rethrows it.
                stream.Position = offset;
                return stream;
            }
            catch (Exception ex)
            {
                logger.Error($"{nameof(GetPackageFileFrom)}({filename},{offset})", ex);
                throw;
            }
        }

        public PackageFileInfo GetPackageFileInfo(string filename)
        {
            try
            {
                var fileFullPath = fileDownloadUtils.GetValidPackageFilePath(filename);
                logger.Debug($"Sending Package File Info: '{fileFullPath}'");

                // Existence, name and length are copied into the contract type returned to the
                // caller.
                var fileInfo = fileInfoFactory.Create(fileFullPath);
                return new PackageFileInfo
                       {
                           Exists = fileInfo.Exists,
                           Name = fileInfo.Name,
                           Length = fileInfo.Length
                       };
            }
            catch (Exception ex)
            {
                logger.Error($"{nameof(GetPackageFileInfo)}", ex);
                throw;
            }
        }

        #endregion
    }
}
