/*
 * Clears the read-only attribute of a file through the IFile abstraction and leaves all its other
 * attributes as they were.
 */
using System.IO;
using ValteMex.Administration.Contract.Utils;
using SystemInterface.IO;

namespace ValteMex.Administration.Utils.Helpers
{
    public class FilesAttributeSetter : IFilesAttributeSetter
    {
        private readonly IFile file;

        public FilesAttributeSetter(IFile file)
        {
            Require.NotNull(file, nameof(file));

            this.file = file;
        }

        public void RemoveReadOnlyAttribute(string destinationPath)
        {
            FileAttributes fileAttributes = this.file.GetAttributes(destinationPath);
            // Remove read-only attribute - only if it was originally there
            if (fileAttributes.HasFlag(FileAttributes.ReadOnly))
            {
                // ANDing with the complement of ReadOnly clears only that bit, e.g.
                // ReadOnly|Archive becomes Archive.
                this.file.SetAttributes(destinationPath, fileAttributes & ~FileAttributes.ReadOnly);
            }
        }
    }
}
