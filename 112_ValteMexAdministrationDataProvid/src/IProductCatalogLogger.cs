/*
 * Declares one method that logs the product catalog, given its source file path.
 */
namespace ValteMex.Administration.DataProviders
{
    public interface IProductCatalogLogger
    {
        void LogProductCatalog(string sourceFilePath);
    }
}
