/*
 * Internal read-only view that exposes only whether the upgrade state is stopped.
 */
namespace ValteMex.Orion.Core.Common.Upgrade
{
    internal interface ILazyUpgradeState
    {
        bool Stopped { get; }
    }
}
