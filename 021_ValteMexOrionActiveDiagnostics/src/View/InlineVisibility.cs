/*
 * Hides a text inline by saving its font size in Tag and shrinking the font to 0.004. It restores
 * the saved size when Visible becomes true again. The default value is true, so inlines start
 * visible.
 */
using System.Windows;
using System.Windows.Documents;

namespace ValteMex.Orion.ActiveDiagnostics.View
{
	public static class InlineVisibility
	{
		public static readonly DependencyProperty VisibleProperty = DependencyProperty.RegisterAttached("Visible", typeof(bool), typeof(InlineVisibility), new FrameworkPropertyMetadata(true, OnVisibilityChanged));

		public static bool GetVisible(Inline d)
		{
			return (bool)d.GetValue(VisibleProperty);
		}

		public static void SetVisible(Inline d, bool value)
		{
			d.SetValue(VisibleProperty, value);
		}

		private static void OnVisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (d is Inline inline)
			{
				if (true.Equals(e.NewValue))
				{
					// An inline that was never hidden has no saved size, so its font size is left
					// unchanged.
					if (inline.Tag != null)
					{
						inline.FontSize = (double)inline.Tag;
					}
					return;
				}
				inline.Tag = inline.FontSize;
				inline.FontSize = 0.004;
			}
		}
	}
}
