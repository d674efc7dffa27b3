/*
 * Declares one method returning the installer metadata as a WCF contract DTO.
 */
namespace ValteMex.Administration.DataProviders
{
    public interface IInstallerMetadataProviderForSwa
    {
        ValteMex.Administration.Contract.WCF.InstallerMetadataDto GetInstallerMetadata();
    }
}
