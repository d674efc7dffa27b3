/*
 * Packs a text file from the log folder into one report entry. The folder is resolved once, at
 * construction, from the location of the rolling log file appender. GetZipInfo joins that folder
 * with the file name. It returns an empty byte array when the file does not exist and the file's
 * full contents otherwise. GetZipInfo is virtual and may be overridden.
 */
namespace ValteMex.Administration.Installer.Utils
{
    using System;
    using System.IO;

    using ValteMex.Administration.Contract.Logger;
    using ValteMex.Administration.Contract.Utils;
    using ValteMex.Administration.Utils;

    using SystemInterface.IO;

    public class TextFileStreamReportProvider : IStreamReportProvider
    {
        private readonly string fileName;
        private readonly IFileStreamFactory fileStreamFactory;
        private readonly string logsDirectory;
        private readonly IMemoryStreamFactory memoryStreamFactory;
        private readonly IFile file;

        public TextFileStreamReportProvider(IFileStreamFactory fileStreamFactory, IMemoryStreamFactory memoryStreamFactory, Func<Type, ILogger> loggerFactory, string fileName, IFile file)
        {
            Require.NotNull(fileStreamFactory, nameof(fileStreamFactory));
            Require.NotEmpty(fileName, "fileName");
            Require.NotNull(fileName, "fileName");
            Require.NotNull(memoryStreamFactory, nameof(memoryStreamFactory));
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(file, nameof(file));

            this.fileStreamFactory = fileStreamFactory;
            this.memoryStreamFactory = memoryStreamFactory;
            this.fileName = fileName;
            var logger = loggerFactory(GetType());
            // Looked up once here and not again on each GetZipInfo call.
            this.logsDirectory = logger.GetLogFileLocation(Constants.AdministrationClient_RollingLogFileAppender);
            this.file = file;
        }

        public virtual ZipInfo GetZipInfo()
        {
            var filePath = Path.Combine(this.logsDirectory, this.fileName);

            // A file that does not exist still produces an entry, with zero bytes, so the report
            // keeps its name.
            if (!this.file.Exists(filePath))
            {
                return new ZipInfo(this.fileName, new byte[] { });
            }

            var memoryStream = this.memoryStreamFactory.Create();
            // FileShare.ReadWrite lets the file open even while another process or the logger
            // holds it open for writing.
            using (var fileStream = this.fileStreamFactory.Create(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                fileStream.CopyTo(memoryStream);
            }

            // The bytes are taken after the file stream has been disposed, so the file handle is
            // released before the entry is returned.
            return new ZipInfo(this.fileName, memoryStream.ToArray());
        }
    }
}
