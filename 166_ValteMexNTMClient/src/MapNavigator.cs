/*
 * Tool window that shows a pan-and-zoom preview of the drawing view assigned through DrawingView,
 * and gives its owner show, hide and close calls plus a snap event. When the user closes it, the
 * window is only hidden and the owner's menu item is unchecked; the form really closes only once
 * IsAppCloosing is true. On load it adds an image button to the window's active menu, and a click
 * on that button raises OnSnap.
 */
using Nevron.Diagram.WinForm;
using ValteMex.NTM.Client.Properties;
using ValteMex.NTM.Client.UserControls;
using ValteMex.NTM.Client.UserControls.ActiveButtons;
using ValteMex.Logging;
using System;
using System.Windows.Forms;

namespace ValteMex.NTM.Client
{
	public partial class MapNavigator : Form, IMapNavigator
	{
		public MapNavigator()
		{
			InitializeComponent();
		}

		public bool IsAppCloosing { get; set; }

		public NDrawingView DrawingView
		{
			set { this.navigator.MasterView = value; }
		}

		public NViewportBand GetViewportBand()
		{
			return this.navigator.ViewportPreview.Band;
		}

		public void UpdateMasterView()
		{
			this.navigator.UpdateMasterView();
		}

		private void MapNavigator_FormClosing(object sender, FormClosingEventArgs e)
		{
			this.Hide();
			// Cancelling the close keeps the form alive so ShowNavigator can show it again later;
			// IsAppCloosing must be set before CloseNavigator, or that close is cancelled too.
			e.Cancel = !this.IsAppCloosing;
			((MainApp)this.Owner).mapNavigatorToolStripMenuItem.Checked = false;
		}

		private void MapNavigator_Load(object sender, EventArgs e)
		{
			IActiveMenu menu = ActiveMenu.GetInstance(this);
			ActiveButton button = new ActiveButton();
			button.BackColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.ButtonFace);
			button.Image = Resources.Snap_in_icon16x16;
			button.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
			button.Click += new System.EventHandler(ButtonClick);
			menu.Items.Add(button);
		}

		private void ButtonClick(object sender, EventArgs e)
		{
			if (OnSnap != null)
				OnSnap(this, e);
		}

		#region IMapNavigator Members

		public event EventHandler OnSnap;

		public void ShowNavigator(IWin32Window owner = null)
		{
			Visible = false;
			if (owner != null)
				Show(owner);
			else
				Show();
		}

		public void HideNavigator()
		{
			Hide();
		}

		public void CloseNavigator()
		{
			this.Close();
		}

		public System.Windows.Forms.Form NavigatorOwner
		{
			get { return Owner; }
			set { Owner = value; }
		}

		#endregion
	}
}
