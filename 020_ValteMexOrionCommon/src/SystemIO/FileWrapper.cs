/*
 * Forwards whole-file text writes, reads and deletes straight to the static File class, so callers
 * can depend on IFileWrapper instead.
 */
using System.IO;

namespace ValteMex.Orion.Common.SystemIO
{
    public class FileWrapper : IFileWrapper
    {
        public void WriteAllText(string path, string contents)
        {
            File.WriteAllText(path, contents);
        }

        public string ReadAllText(string path)
        {
            return File.ReadAllText(path);
        }
        
        public void Delete(string path)
        {
            File.Delete(path);
        }
    }
}
