/*
 * Two-value direction for a move: Before is 0, After is 1.
 */
namespace ValteMex.Orion.LogMgmt.Common.Models.Enums
{
    public enum MoveAction
    {
        Before,
        After
    }
}
