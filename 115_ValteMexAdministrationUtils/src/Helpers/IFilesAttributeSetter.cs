/*
 * Abstracts clearing the read-only attribute on a destination path.
 */
namespace ValteMex.Administration.Utils.Helpers
{
    public interface IFilesAttributeSetter
    {
        void RemoveReadOnlyAttribute(string destinationPath);
    }
}
