/*
 * Two box styles, either simple or dialog, for user-control boxes.
 */
namespace ValteMex.NTM.Client.UserControls
{
    internal enum BoxType
    {
        Simple,
        Dialog
    }
}
