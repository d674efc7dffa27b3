/*
 * Restart progress states; Restarting is 0, the default for unset values.
 */
namespace ValteMex.Orion.Core.Common.CentralizedSettings;

public enum WindowsServiceRestartState
{
	Restarting,
	Ready,
	Fault
}
