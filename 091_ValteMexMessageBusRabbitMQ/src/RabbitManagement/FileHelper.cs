/*
 * Reads the last bytes of a file as UTF-8 text, opening it shared for read and write so a file
 * another process holds open can still be read.
 */
using System;
using System.IO;
using System.Text;

namespace ValteMex.MessageBus.RabbitMQ.RabbitManagement
{
    class FileHelper : IFileHelper
    {
        public string ReadFileTail(string path, int offsetFromEnd)
        {
            using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                // The offset counts bytes and is clamped to the file length, so 4096 on a 100-byte
                // file seeks back 100 and returns the whole file.
                fs.Seek(-Math.Min(offsetFromEnd, fs.Length), SeekOrigin.End);

                using (var sr = new StreamReader(fs, Encoding.UTF8))
                {
                    return sr.ReadToEnd();
                }
            }
        }
    }
}
