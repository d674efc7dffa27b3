/*
 * Names three ways a limitation is defined: selection, checkbox or pattern.
 */
namespace ValteMex.Orion.Core.Common
{
    public enum LimitationMethod : int
    {
        Selection = 0,
        Checkbox = 1,
        Pattern = 2
    }
}
