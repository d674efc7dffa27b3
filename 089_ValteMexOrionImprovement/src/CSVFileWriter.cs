/*
 * Appends comma-separated rows to one file and writes the stored column names as a header row only
 * when the file is empty or new. Each AppendLine call creates the parent folder if it is missing,
 * opens the file in append mode and closes it again, so no handle is held between calls.
 */
using System;
using System.IO;

namespace ValteMex.OrionImprovement
{
    internal class CSVFileWriter
    {
        string path = null;
        string[] columns = null;

        public CSVFileWriter(string path, params string[] columns)
        {
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentNullException("path");
            }
            this.path = path;
            // The columns array is copied, so later changes to the caller's array do not alter the
            // header.
            this.columns = new string[columns.Length];
            Array.Copy(columns, this.columns, columns.Length);
        }

        public void AppendLine(params object[] values)
        {
            var folder = Path.GetDirectoryName(this.path);

            if (!string.IsNullOrEmpty(folder) && !Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }

            using (var w = File.AppendText(path))
            {
                // A freshly opened append stream at position 0 means the file has no content yet,
                // so the header has to come before the first data row.
                if (w.BaseStream.Position == 0)
                {
                    WriteItems(w, this.columns);
                }
                WriteItems(w, values);
            }
        }

        void WriteItems(StreamWriter writer, object[] items)
        {
            for(var i = 0; i < items.Length; i++)
            {
                if (i > 0)
                {
                    writer.Write(',');
                }
                if (items[i] != null)
                {
                    writer.Write(items[i]);
                }
            }
            writer.WriteLine();
        }
    }
}
