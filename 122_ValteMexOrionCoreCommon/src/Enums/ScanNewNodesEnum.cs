/*
 * Scan modes numbered from zero; Disabled is 0 and NotAvailable is 4.
 */
namespace ValteMex.Orion.Core.Common.Enums;

public enum ScanNewNodesEnum
{
    Disabled,
    Enabled,
    AlwaysDisabled,
    AlwaysEnabled,
    NotAvailable
}
