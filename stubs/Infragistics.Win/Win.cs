// Stands in for Infragistics WinForms (Infragistics.Win, IGControls, Misc, UltraWinScrollBar, UltraWinTabs): the
// appearance settings and enums the program sets, the styled context menu, UltraPanel on a Panel, and the tooltip on a
// borderless top-most form that shows a hosted control.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win
{
    public enum DefaultableBoolean
    {
        Default,
        True,
        False
    }

    public enum GradientStyle
    {
        None,
        Vertical,
        Horizontal
    }

    public enum UIElementBorderStyle
    {
        Default,
        None,
        Solid
    }

    public enum UIElementButtonStyle
    {
        Default,
        Button,
        Button3D
    }

    public class FontData
    {
        public bool Bold { get; set; }

        public string Name { get; set; }

        public float SizeInPoints { get; set; }
    }

    public class Appearance
    {
        public Appearance()
        {
            FontData = new FontData();
        }

        public short AlphaLevel { get; set; }

        public Color BackColor { get; set; }

        public Color BackColor2 { get; set; }

        public GradientStyle BackGradientStyle { get; set; }

        public Color BorderColor { get; set; }

        public FontData FontData { get; private set; }

        public string ForceApplyResources { get; set; }
    }

    /// <summary>A tooltip window that shows its Control at a screen point.</summary>
    public class ToolTip : IDisposable
    {
        private readonly Form _window;

        public ToolTip(Control owner)
        {
            _window = new Form
            {
                FormBorderStyle = FormBorderStyle.None,
                ShowInTaskbar = false,
                StartPosition = FormStartPosition.Manual,
                TopMost = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink
            };
        }

        public Color BackColor { get; set; }

        public string ToolTipText { get; set; }

        public Control Control
        {
            get { return _window; }
        }

        public void Show(Point location)
        {
            _window.Location = location;
            foreach (Control child in _window.Controls)
            {
                child.Visible = true;
            }

            _window.Show();
        }

        public void Hide()
        {
            _window.Hide();
        }

        public void Dispose()
        {
            _window.Dispose();
        }
    }
}

namespace Infragistics.Win.IGControls
{
    public enum MenuStyle
    {
        Default,
        Office2000,
        OfficeXP
    }

    /// <summary>A context menu with a drawing style; the stand-in draws it as Windows Forms does.</summary>
    public class IGContextMenu : ContextMenu
    {
        public MenuStyle Style { get; set; }
    }
}

namespace Infragistics.Win.Misc
{
    /// <summary>A panel whose children go into its client area.</summary>
    public class UltraPanel : Panel
    {
        public UltraPanel()
        {
            Appearance = new Appearance();
            ClientArea = new Panel { Dock = DockStyle.Fill };
            Controls.Add(ClientArea);
        }

        public Appearance Appearance { get; private set; }

        public new UIElementBorderStyle BorderStyle
        {
            get { return base.BorderStyle == System.Windows.Forms.BorderStyle.None ? UIElementBorderStyle.None : UIElementBorderStyle.Solid; }
            set { base.BorderStyle = value == UIElementBorderStyle.Solid ? System.Windows.Forms.BorderStyle.FixedSingle : System.Windows.Forms.BorderStyle.None; }
        }

        public Panel ClientArea { get; private set; }
    }
}

namespace Infragistics.Win.UltraWinScrollBar
{
    public enum ScrollBarViewStyle
    {
        Default,
        Office2007
    }

    public class ScrollBarLook
    {
        public ScrollBarViewStyle ViewStyle { get; set; }
    }
}

namespace Infragistics.Win.UltraWinTabs
{
    public enum TabCloseButtonLocation
    {
        None,
        HeaderArea
    }
}
