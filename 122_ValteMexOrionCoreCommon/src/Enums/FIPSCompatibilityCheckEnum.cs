/*
 * FIPS compatibility check outcomes; Compliant is 0, the default value.
 */
namespace ValteMex.Orion.Core.Common.Enums;

public enum FIPSCompatibilityCheckEnum
{
    Compliant,
    CompliantAfterFIPSUpgradeAction,
    NotCompliant,
    Error
}
