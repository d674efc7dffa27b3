/*
 * Relative or absolute percentage. Relative is zero, the default value.
 */
namespace ValteMex.Netflow.Common
{
    public enum PercentageType
    {
        Relative, 
        Absolute,
    }
}
