/*
 * Describes one exported file, with its metadata, an export details object and its content. The
 * content is read lazily from ProxyFilePath the first time FileData is asked for.
 */
using System;
using System.IO;

using ValteMex.NTM.NAIntegrationLogic.Helpers;
using ValteMex.NTM.NAIntegrationLogic.SWISIntegration;
using ValteMex.Logging;
namespace ValteMex.NTM.BusinessLayer.SWISIntegration.NAExport
{
    public class ExportEntity
    {
        /// <summary>
        /// Cache behind FileData; null means it has not been loaded yet.
        /// </summary>
        private byte[] fileData = null;

        public Guid FileId { get; set; }
        public string FileName { get; set; }
        public byte[] FileData
        {
            get
            {
                // The first read result is cached, even the empty array returned on failure, so a
                // failed read is not retried until FileData is set again.
                return fileData ?? (fileData = ReadFile(ProxyFilePath));
            }
            set
            {
                fileData = value;
            }
        }
        public DateTime Timestamp { get; set; }
        public string Owner { get; set; }
        public int FileType { get; private set; }
        public string ComputerName { get; set; }

        public string ProxyFilePath { get; set; }
        public NTMMapExportDetails ExportDetails { get; set; }

        public ExportEntity()
        {
            // FileType is fixed here from TransferHelper and cannot be changed afterwards.
            FileType = TransferHelper.ProxyFileType;
            ComputerName = Environment.MachineName;
            // Local time, not UTC.
            Timestamp = DateTime.Now;
            ExportDetails = new NTMMapExportDetails();
        }

        private static readonly Log Log = new Log();

        private static byte[] ReadFile(string filePath)
        {
            // This check runs outside the try, so a missing ProxyFilePath makes the FileData
            // getter throw instead of returning an empty array.
            if (string.IsNullOrEmpty(filePath))
            {
                throw new ArgumentNullException("filePath");
            }

            try
            {
                using (var fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    using (var br = new BinaryReader(fs))
                    {
                        return br.ReadBytes((int)fs.Length);
                    }
                }
            }
            catch (Exception exp)
            {
                Log.Error("Cannot read file " + filePath, exp);
                return new byte[0];
            }
        }
    }

}
