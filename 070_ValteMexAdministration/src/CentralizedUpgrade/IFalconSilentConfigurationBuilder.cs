/*
 * Builds a silent installer configuration step by step. Callers add the wizard-skip setting,
 * features, products, database reconfiguration, credentials and evaluation mode, then Save writes
 * the result to a file path.
 */
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.CentralizedUpgrade
{
    public interface IFalconSilentConfigurationBuilder
    {
        void AddSkipConfigurationWizardRun(bool value);

        void Save(string configFilePath);

        void AddFeaturesToInstall(string[] featuresToInstall);

        void AddProducts(ProductModel[] products);

        void AddDatabaseReconfiguration();

        void AddDatabaseCredentials(DatabaseCredentials databaseCredentials);

        void AddProductsEvalModeConfiguration(ProductModel[] products, string[] features);
    }
}
