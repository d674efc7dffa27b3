/*
 * Exposes two read-only flags, each reporting a separate blocking condition.
 */
namespace ValteMex.Administration.Installer.Utils
{
    public interface IBlockFalconClientHandler
    {
        bool IsBlockedByCentralizedUpgrade { get; }
        bool IsBlockedByConfigurationWizard { get; }
    }
}
