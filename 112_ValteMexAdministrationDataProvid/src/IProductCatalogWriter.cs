/*
 * Declares one write of a default catalog from a source file path.
 */
namespace ValteMex.Administration.DataProviders
{
    public interface IProductCatalogWriter
    {
        void WriteDefault(string sourcePcFilePath);
    }
}
