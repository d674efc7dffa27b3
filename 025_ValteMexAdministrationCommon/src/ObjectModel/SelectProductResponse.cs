/*
 * Internal result pairing the products available to install with the combined install and update
 * state.
 */
namespace ValteMex.Administration.Common.ObjectModel
{
    internal class SelectProductResponse
    {
        public ProductListItem[] ItemsAvailableToInstall { get; set; }

        public InstallAndUpdateState InstallAndUpdateInformationData { get; set; }
    }
}
