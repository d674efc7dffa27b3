/*
 * Options for aligning label text and for which edge center a label sits nearest.
 */
namespace ValteMex.NTM.MapModel.DataAbstractionLayer
{
    public enum LabelTextAlignment
    {
        Center,
        Left,
        Rigth
    }

    public enum LabelNearestCenterOfEdge
    {
        None,
        Bottom,
        Left,
        Right,
        Top
    }
}
