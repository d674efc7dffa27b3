#region Using Directives

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using ValteMex.NTM.Client.Helpers;

#endregion

namespace ValteMex.NTM.Client.UserControls
{
	/// <summary>
	/// Display a random tip to the end user. 
	/// </summary>
	internal class HelpTipControl : LinkLabel
	{
		/// <summary>
		/// Tips shown in rotation. Calls to ShowHelpTips add to this list and never clear it.
		/// </summary>
		private List<HelpTipItem> _lstHelpTips = new List<HelpTipItem>();
		private int _nCurrentTip = 0;
		private Timer timer = new Timer();

		/// <summary>
		/// Initializes a new instance of the <see cref="HelpTipControl"/> class.
		/// </summary>
		public HelpTipControl()
		{
			this.InitializeComponent();
			this.LinkClicked += this.LinkLabelLinkClicked;
			this.timer.Enabled = false;
			this.timer.Tick += this.TimerTick;
		}

		/// <summary>
		/// Show a help tip. 
		/// </summary>
		/// <param name="lstHelpTips"></param>
		public int ShowHelpTips(List<HelpTipItem> lstHelpTips)
		{
			// Appended, so repeated calls grow the rotation, and the returned count covers every
			// tip added so far.
			this._lstHelpTips.AddRange(lstHelpTips);

			if(this._lstHelpTips.Count > 0)
			{
				this.LoadHelpTip();
			}

			// Rotation runs only with two or more tips, changing every 10 seconds. With one tip
			// the text stays fixed.
			if(this._lstHelpTips.Count > 1)
			{
				this.timer.Interval = 10000;
				this.timer.Enabled = true;
			}
			else
			{
				this.timer.Enabled = false;
			}

			return this._lstHelpTips.Count;
		}

		/// <summary>
		/// Load a help tip
		/// </summary>
		private void LoadHelpTip()
		{
			// Wraps back to the first tip past the end, so three tips show in the order 0, 1, 2,
			// 0.
			if(this._nCurrentTip >= this._lstHelpTips.Count)
			{
				this._nCurrentTip = 0;
			}

			// Old links are cleared first, so ranges from the previous tip never apply to the new
			// text.
			this.Links.Clear();

			this.Text = this._lstHelpTips[this._nCurrentTip].Text;

			foreach(HelptipLink link in this._lstHelpTips[this._nCurrentTip].GetHelpTipLinks())
			{
				// The URL is stored as LinkData and read back in LinkLabelLinkClicked.
				this.Links.Add(link.LinkStart, link.LinkLength, link.URL);
			}

			// The index now points at the next tip to show, not the one on screen.
			this._nCurrentTip++;

		}

		/// <summary>
		/// A link was click go to the web site
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param> 
		private void LinkLabelLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Determine which link was clicked within the LinkLabel.
			string szLink = e.Link.LinkData as string;
            // Display the appropriate link based on the value of the LinkData property of the Link object.                            
		    if (string.IsNullOrEmpty(szLink))
		    {
                // A link with no string data opens nothing.
                return;
		    }
            Process.Start(szLink);
		}

		/// <summary>
		///  Timer tick go try an load the next help tip
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void TimerTick(object sender, EventArgs e)
		{
			this.LoadHelpTip();
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required designer variable.
		/// </summary> 
		private System.ComponentModel.IContainer components = null;

  
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// HelpTipControl
			// 
			this.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.ResumeLayout(false);

		}
		#endregion

	}
}
