using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using ValteMex.Diags.Extensions.Common;

namespace ValteMex.Diagnostics
{
    /// <summary>
    /// Base of the older tasks, which write their output into a SharpZipLib stream. The engine runs
    /// them as its other tasks: their entries are written into a zip of their own and then added to
    /// the engine's archive.
    /// </summary>
    public abstract class Task : Diags.Extensions.Common.Task, ITask
    {
        protected Task()
            : base((string)null)
        {
        }

        /// <summary>
        /// Read by the engine through <see cref="ITask"/>; the derived task sets it from its
        /// configuration after this constructor has run.
        /// </summary>
        public new abstract string Description { get; }

        public abstract void Run(ZipOutputStream zipStream, IDictionary<string, string> dupWatcher);

        public sealed override void Run(IZipArchive zipArchive, IDictionary<string, string> dupWatcher, IDictionary<string, object> runtimeParams)
        {
            using (var buffer = new MemoryStream())
            {
                using (var zipStream = new ZipOutputStream(buffer) { IsStreamOwner = false })
                {
                    Run(zipStream, dupWatcher);
                }

                buffer.Position = 0;
                using (var entries = new ZipInputStream(buffer))
                {
                    ZipEntry entry;
                    while ((entry = entries.GetNextEntry()) != null)
                    {
                        if (entry.IsFile)
                            zipArchive.AddStream(entries, entry.Name);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the file into the stream as one entry named nameInZip.
        /// </summary>
        protected void AddFileToZip(string file, string nameInZip, ZipOutputStream zipStream)
        {
            using (var input = File.Open(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                zipStream.PutNextEntry(new ZipEntry(ZipEntry.CleanName(nameInZip)) { DateTime = File.GetLastWriteTime(file) });
                input.CopyTo(zipStream);
                zipStream.CloseEntry();
            }
        }
    }
}
