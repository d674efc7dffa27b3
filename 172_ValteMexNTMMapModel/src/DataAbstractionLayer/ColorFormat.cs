/*
 * Tells a color given by name from a color given as ARGB values.
 */
namespace ValteMex.NTM.MapModel.DataAbstractionLayer
{
    public enum ColorFormat
    {
        NamedColor,
        ARGBColor
    }
}
