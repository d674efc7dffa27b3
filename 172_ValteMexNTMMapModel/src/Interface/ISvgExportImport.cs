/*
 * Declares Export to a file path, returning a bool result.
 */
namespace ValteMex.NTM.MapModel.Interface
{
    public interface ISvgExportImport
    {
        bool Export(string filePath);
    }
}
