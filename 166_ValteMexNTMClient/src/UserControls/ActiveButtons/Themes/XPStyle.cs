/*
 * Variant of Styled whose BackColor and FrameBorder are computed on first read, while the cached
 * field is still empty, and then reused.
 */
namespace ValteMex.NTM.Client.UserControls.ActiveButtons.Themes
{
	using System.Drawing;

	/// <summary>
	///     Подходит для XP
	/// </summary>
	internal class XpStyle : Styled
	{
		public XpStyle(System.Windows.Forms.Form form) : base(form)
		{
		}

		public override Color BackColor
		{
			get
			{
				if (backColor == Color.Empty)
				{
					backColor = Color.FromKnownColor(KnownColor.ActiveBorder);
				}
				return backColor;
			}
		}

		public override Size FrameBorder
		{
			get
			{
				if (frameBorder == Size.Empty)
				{
					// Two pixels wider than the Styled border, with the same height; a base of 4×4
					// gives 6×4.
					frameBorder = new Size(base.FrameBorder.Width + 2, base.FrameBorder.Height);
				}
				return frameBorder;
			}
		}
	}
}
