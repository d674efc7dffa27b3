/*
 * Read-only theme values: whether it is displayed, a back color, and the sizes and offsets for the
 * control box, frame border, system buttons and buttons.
 */
using System.Drawing;

namespace ValteMex.NTM.Client.UserControls.ActiveButtons.Themes
{
    internal interface ITheme
    {
        bool IsDisplayed { get; }

        Color BackColor { get; }

        Size ControlBoxSize { get; }

        Point ButtonOffset { get; }

        Size FrameBorder { get; }

        Size SystemButtonSize { get; }
    }
}
