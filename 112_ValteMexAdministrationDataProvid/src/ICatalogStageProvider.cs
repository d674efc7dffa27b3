/*
 * Declares one method returning the catalog stage as a string.
 */
namespace ValteMex.Administration.DataProviders
{
    public interface ICatalogStageProvider
    {
        string GetCatalogStage();
    }
}
