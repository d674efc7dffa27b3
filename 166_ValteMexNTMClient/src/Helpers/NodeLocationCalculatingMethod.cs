/*
 * Reference point for a node's location: its center or one of four corners.
 */
namespace ValteMex.NTM.Client.Helpers
{
    public enum NodeLocationCalculatingMethod
    {
        ByCenter,
        ByTopLeftBorder,
        ByTopRightBorder,
        ByBottomLeftBorder,
        ByBottomRightBorder
    }
}
