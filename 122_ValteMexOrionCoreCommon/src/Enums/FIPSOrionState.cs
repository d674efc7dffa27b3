/*
 * Error is set to -1, so Enabled is 0, the default, and DisabledInConfigs is 4.
 */
namespace ValteMex.Orion.Core.Common.Enums;

public enum FIPSOrionState
{
    Error = -1,
    Enabled,
    Disabled,
    ExistFipsIncompatibleModules,
    ExistFipsIncompatibleObjects,
    DisabledInConfigs
}
