/*
 * Ways to align nodes to a side or an axis, or to distribute them horizontally or vertically.
 */
namespace ValteMex.NTM.Client.Helpers
{
    public enum NodeAlignment
    {
        Left,
        Right,
        Vertical,
        Bottom,
        Top,
        Horizontal,
        DistributeHorizontal,
        DistributeVertical
    }
}
