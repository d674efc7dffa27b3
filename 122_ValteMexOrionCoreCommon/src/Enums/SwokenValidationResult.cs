/*
 * Validation outcome with Unknown as zero, the default for unset values.
 */
namespace ValteMex.Orion.Core.Common.Enums
{
    public enum SwokenValidationResult
    {
        Unknown = 0,
        Valid,
        Invalid
    }
}
