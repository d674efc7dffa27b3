using System.Collections.Generic;
using System.IO;
using ValteMex.Diags.Extensions.Common;

namespace ValteMex.Diagnostics
{
    /// <summary>
    /// Copies one file given by the user into the zip, under zipEntryName or else its own name.
    /// </summary>
    internal class AttachmentCopyTask : Diags.Extensions.Common.Task
    {
        private readonly string _filePath;
        private readonly string _zipEntryName;

        public AttachmentCopyTask(string filePath, string zipEntryName)
            : base(filePath)
        {
            _filePath = filePath;
            _zipEntryName = zipEntryName ?? Path.GetFileName(filePath);
        }

        public override void Run(IZipArchive zipArchive, IDictionary<string, string> dupWatcher, IDictionary<string, object> runtimeParams)
        {
            zipArchive.AddFile(_filePath, _zipEntryName);
        }
    }
}
