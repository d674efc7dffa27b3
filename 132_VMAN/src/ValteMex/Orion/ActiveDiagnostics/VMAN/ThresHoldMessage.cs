/*
 * Names which limits a host exceeded: CPU, memory or both.
 */
namespace ValteMex.Orion.ActiveDiagnostics.VMAN
{
    public enum ThresHoldMessage
    {
        CPU,
        MEMORY,
        CPU_AND_MEMORY
    }
}
