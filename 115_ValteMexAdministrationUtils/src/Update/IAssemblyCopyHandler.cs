/*
 * Abstracts copying an assembly file into a destination directory.
 */
namespace ValteMex.Administration.Utils.Update
{
    public interface IAssemblyCopyHandler
    {
        void Copy(string assemblyFilePath, string destinationDirectory);
    }
}
