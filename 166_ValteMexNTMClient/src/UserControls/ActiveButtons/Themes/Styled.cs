using System.Drawing;
using System.Windows.Forms;

namespace ValteMex.NTM.Client.UserControls.ActiveButtons.Themes
{
    /// <summary>
    /// Title bar metrics of a form drawn with visual styles, read from the system and cached.
    /// </summary>
    internal class Styled : ITheme
    {
        protected readonly Form form;
        protected Color backColor = Color.Empty;
        protected Size frameBorder = Size.Empty;

        public Styled(Form form)
        {
            this.form = form;
        }

        public virtual bool IsDisplayed
        {
            get { return form.ControlBox && form.FormBorderStyle != FormBorderStyle.None; }
        }

        public virtual Color BackColor
        {
            get
            {
                if (backColor == Color.Empty)
                {
                    backColor = Color.FromKnownColor(KnownColor.ActiveCaption);
                }

                return backColor;
            }
        }

        public virtual Size FrameBorder
        {
            get
            {
                if (frameBorder == Size.Empty)
                {
                    frameBorder = SystemInformation.FrameBorderSize;
                }

                return frameBorder;
            }
        }

        public virtual Size SystemButtonSize
        {
            get { return SystemInformation.CaptionButtonSize; }
        }

        /// <summary>The close, maximize and minimize buttons together.</summary>
        public virtual Size ControlBoxSize
        {
            get { return new Size(SystemButtonSize.Width * 3, SystemButtonSize.Height); }
        }

        public virtual Point ButtonOffset
        {
            get { return new Point(0, 0); }
        }
    }

    /// <summary>Without visual styles: the classic caption.</summary>
    internal class Standard : Styled
    {
        public Standard(Form form)
            : base(form)
        {
        }

        public override Color BackColor
        {
            get
            {
                if (backColor == Color.Empty)
                {
                    backColor = Color.FromKnownColor(KnownColor.Control);
                }

                return backColor;
            }
        }
    }

    /// <summary>With desktop composition: glass captions, buttons sit one pixel lower.</summary>
    internal class Aero : Styled
    {
        public Aero(Form form)
            : base(form)
        {
        }

        public override Color BackColor
        {
            get { return Color.Transparent; }
        }

        public override Point ButtonOffset
        {
            get { return new Point(0, 1); }
        }
    }

    /// <summary>Windows 8 glass: flat captions, same placement as Aero.</summary>
    internal class AeroWin8 : Aero
    {
        public AeroWin8(Form form)
            : base(form)
        {
        }

        public override Color BackColor
        {
            get
            {
                if (backColor == Color.Empty)
                {
                    backColor = Color.FromKnownColor(KnownColor.ActiveCaption);
                }

                return backColor;
            }
        }
    }
}
