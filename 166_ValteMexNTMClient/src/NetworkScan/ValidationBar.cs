/*
 * Shows one validation message as a framed strip. SetStyle applies warning or error colours, icon
 * and label font, then ApplyText sizes the label and strip and adds an optional help link.
 * SetValidationMessage changes only the text and keeps the font from the last SetStyle call. The
 * control's own back colour shows as a one-pixel border around backgroundPanel, which is two
 * pixels smaller in each direction. Applying text reads Parent.Width, so the control must already
 * have a parent.
 */
using ValteMex.NTM.Client.Helpers;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ValteMex.NTM.Client.NetworkScan
{
	public partial class ValidationBar : UserControl
	{
		public ValidationBarStyle Style { get; private set; }
		/// <summary>
		/// Font used to measure the message; null until a style has been built, so measuring falls
		/// back to the label's font.
		/// </summary>
		private Font _currentFont;

		#region private functions

		private void BuildWarningBar()
		{
			this.BackColor = ColorTranslator.FromHtml("#ffe89e");
			backgroundPanel.BackColor = ColorTranslator.FromHtml("#fffdcc");
			pbValidationType.Image = ValteMex.NTM.Client.Properties.Resources.warning_16x16;
			lblValidationMessage.Font = _currentFont = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point); ;
			lblValidationMessage.ForeColor = ColorTranslator.FromHtml("#000000");
		}

		private void BuildErrorBar()
		{
			this.BackColor = ColorTranslator.FromHtml("#ce0000");
			backgroundPanel.BackColor = ColorTranslator.FromHtml("#facece");
			pbValidationType.Image = ValteMex.NTM.Client.Properties.Resources.stop;
			lblValidationMessage.Font = _currentFont = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point); ;
			lblValidationMessage.ForeColor = ColorTranslator.FromHtml("#ce0000");
		}

		private void ApplyText(string message, string linkAddress)
		{
			LinkLabel helpLink = GenerateHelpLink(linkAddress);
			int helpLinkWidth = helpLink == null ? 0 : helpLink.Width;
			// Measured text plus link width plus 15 pixels of padding, e.g. 300 + 60 + 15 = 375.
			var totalWidth = (int)this.CreateGraphics().MeasureString(message, _currentFont ?? lblValidationMessage.Font).Width + helpLinkWidth + 15;
			var controlWidth = this.Parent.Width - 10;
			// Text that fits in the parent width minus 10 gets one 13-pixel line; otherwise the
			// label takes the full width and 26 pixels, enough for only two lines however long the
			// text is.
			var singleLineText = totalWidth <= controlWidth;

			lblValidationMessage.Size = lblValidationMessage.MinimumSize =
				singleLineText ? new Size(totalWidth, 13) : new Size(controlWidth, 26);
			lblValidationMessage.Text = message;
			this.Width = controlWidth;
			// E.g. a 13-pixel label gives a 22-pixel bar.
			this.Height = lblValidationMessage.Size.Height + 9;
			backgroundPanel.Width = this.Width - 2;
			backgroundPanel.Height = this.Height - 2;
			if (helpLink != null)
			{
				// Anchors the link to the panel's bottom-right corner.
				helpLink.Location = new Point(backgroundPanel.Width - (helpLinkWidth + 1), backgroundPanel.Height - 18);
				backgroundPanel.Controls.Add(helpLink);
				helpLink.BringToFront();
			}
		}

		private LinkLabel GenerateHelpLink(string linkAddress)
		{
			// Removing the earlier link keeps repeated calls from stacking links; a call without
			// an address therefore clears it.
			var control = backgroundPanel.Controls.Find("HelpLink", false);
			if (control.Length > 0)
			{
				backgroundPanel.Controls.Remove(control[0]);
			}
			if (string.IsNullOrEmpty(linkAddress))
			{
				return null;
			}

			var helpLink = new LinkLabel { Text = Properties.Resources.LSGUICODE_AK0_111 };
			helpLink.Links.Add(0, helpLink.Text.Length, linkAddress);
			helpLink.LinkClicked += LinkLabelLinkClicked;
			helpLink.Name = "HelpLink";

			return helpLink;
		}

		#endregion

		#region constructors

		public ValidationBar()
		{
			InitializeComponent();
		}

		#endregion


		#region public functions

		public void SetValidationMessage(string message, string helpLinkAddress = null)
		{
			ApplyText(message, helpLinkAddress);
		}

		public void SetStyle(ValidationBarStyle barStyle, string validationMessage, string helpLinkAddress = null)
		{
			switch (barStyle)
			{
				case ValidationBarStyle.Warning:
					BuildWarningBar();
					break;
				case ValidationBarStyle.Error:
					BuildErrorBar();
					break;
			}
			ApplyText(validationMessage, helpLinkAddress);
			// Any other style value keeps the previous colours but is still recorded here.
			Style = barStyle;
		}

		#endregion

		private void LinkLabelLinkClicked(object sender, LinkLabelLinkClickedEventArgs args)
		{
			// LinkData is the address stored in GenerateHelpLink.
			if (!string.IsNullOrEmpty((string)args.Link.LinkData))
			{
				OfflineHelpViewer.Show((string)args.Link.LinkData);
			}
		}
	}
}
