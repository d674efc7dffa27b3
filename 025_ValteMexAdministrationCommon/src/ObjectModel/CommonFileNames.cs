/*
 * File name constants for the product catalog JSON file and the online demo installer MSI.
 */
namespace ValteMex.Administration.Common.ObjectModel 
{
    public static class CommonFileNames
    {
        public const string ProductCatalogJsonFileName = "product_catalog.json";
        public const string OnlineDemoInstallerFileName = "OnlineDemoInstaller.msi";
    }
}
