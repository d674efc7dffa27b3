/*
 * Poller states; Disabled is 0 and the default, Enabled is 1.
 */
namespace ValteMex.Orion.Core.Common.Enums;

public enum PollerStatusEnum
{
    Disabled,
    Enabled,
    NotAMatch,
    NotScanned
}
