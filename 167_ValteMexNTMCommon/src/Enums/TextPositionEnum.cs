/*
 * Text position choices; zero is Default, so an uninitialised value reads as Default.
 */
namespace ValteMex.NTM.Common.Enums
{
    public enum TextPositionEnum
    {
        Default = 0,

        Right = 1,

        Left = 2,

        Top = 3,

        Bottom = 4
    }
}
