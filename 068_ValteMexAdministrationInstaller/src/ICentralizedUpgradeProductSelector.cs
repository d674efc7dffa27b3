/*
 * Contract that sets the main poller's target products, either from given package references or
 * from an install-and-update state.
 */
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.Installer
{
    public interface ICentralizedUpgradeProductSelector
    {
        void SetMainPollerTargetProducts(PackageReference[] packages);
        void SetSelectedProductsAsMainPollerTargetProduct(InstallAndUpdateState state);
    }
}
