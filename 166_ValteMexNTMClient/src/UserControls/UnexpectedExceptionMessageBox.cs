/*
 * Shows an error dialog whose four links open a log folder, a knowledge-base page, a diagnostics
 * executable and a support page through one shared click handler. A details toggle swaps the arrow
 * and label text and resizes the form by the bottom panel's height. The constructor calls the
 * toggle once, so the dialog opens collapsed.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;
using ValteMex.NTM.Client.Properties;

namespace ValteMex.NTM.Client.UserControls
{
	[DesignerGenerated]
	public class UnexpectedExceptionMessageBox : Form
	{
		private readonly string logFilesDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ValteMex\\Network Topology Mapper\\Logs");

		private readonly string ntmDiagnostics = "ValtemexDiagnostics.exe";

		private readonly string support = "http://www.vendor.example/support/ticket/";

		private readonly string kbArticle = "http://knowledgebase.vendor.example/kb/questions/4451/";

		private bool detailsHidden;

		private IContainer components;

		private TableLayoutPanel tableLayoutPanel;

		private Panel topPanel;

		private PictureBox mainPictureBox;

		private Panel collapsiblePanel;

		private Panel bottomPanel;

		private Label headerLbl;

		private Label swKBlbl;

		private Label messageLbl;

		private FlowLayoutPanel flowLayoutPanel;

		private LinkLabel kbLinkLabel;

		private PictureBox collapsePictureBox;

		private Label hideLbl;

		private Button okBtn;

		private LinkLabel supportLinkLabel;

		private LinkLabel diagnosticsLinkLabel;

		private LinkLabel logLinkLabel;

		private Label supportLbl;

		private Label helpLbl;

		private Label checkLbl;

		private FlowLayoutPanel flowLayoutPanel1;

		private FlowLayoutPanel flowLayoutPanel3;

		private FlowLayoutPanel flowLayoutPanel2;

		public UnexpectedExceptionMessageBox()
		{
			InitializeComponent();
			// Each link range starts at character 0 and spans the length of its target string, and
			// that target is stored as LinkData for the click handler.
			logLinkLabel.Links.Add(0, logFilesDir.Length, logFilesDir);
			kbLinkLabel.Links.Add(0, kbArticle.Length, kbArticle);
			// The executable is looked up in the running assembly's folder, not the working
			// directory.
			diagnosticsLinkLabel.Links.Add(0, ntmDiagnostics.Length, Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), ntmDiagnostics));
			supportLinkLabel.Links.Add(0, support.Length, support);
			TriggerDetialsVisibility();
		}

		private void CollapsePictureBoxClick(object sender, EventArgs e)
		{
			TriggerDetialsVisibility();
		}

		private void HideLblClick(object sender, EventArgs e)
		{
			TriggerDetialsVisibility();
		}

		private void OkBtnClick(object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Process.Start hands LinkData to the shell, so a folder path, a web address and an
		/// executable path each open with their default handler.
		/// </summary>
		private void LinkLabelLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			Process.Start(e.Link.LinkData.ToString());
		}

		/// <summary>
		/// The arrow image is picked before detailsHidden flips, so it follows the old state. With
		/// a 400-pixel form and a 120-pixel bottom panel, hiding gives 280 and showing again gives
		/// 400; checked arithmetic throws on overflow.
		/// </summary>
		private void TriggerDetialsVisibility()
		{
			collapsePictureBox.Image = (detailsHidden ? Resources.Close_Arrow : Resources.Open_Arrow);
			detailsHidden = !detailsHidden;
			hideLbl.Text = (detailsHidden ? Resources.LSGUICODE_VB0_81 : Resources.LSGUICODE_VB0_80);
			base.Size = new Size(base.Size.Width, base.Size.Height + checked(bottomPanel.Height * (detailsHidden ? (-1) : 1)));
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(UnexpectedExceptionMessageBox));
			tableLayoutPanel = new TableLayoutPanel();
			topPanel = new Panel();
			flowLayoutPanel = new FlowLayoutPanel();
			swKBlbl = new Label();
			kbLinkLabel = new LinkLabel();
			messageLbl = new Label();
			headerLbl = new Label();
			mainPictureBox = new PictureBox();
			collapsiblePanel = new Panel();
			okBtn = new Button();
			hideLbl = new Label();
			collapsePictureBox = new PictureBox();
			bottomPanel = new Panel();
			flowLayoutPanel3 = new FlowLayoutPanel();
			supportLbl = new Label();
			supportLinkLabel = new LinkLabel();
			flowLayoutPanel2 = new FlowLayoutPanel();
			helpLbl = new Label();
			diagnosticsLinkLabel = new LinkLabel();
			flowLayoutPanel1 = new FlowLayoutPanel();
			checkLbl = new Label();
			logLinkLabel = new LinkLabel();
			tableLayoutPanel.SuspendLayout();
			topPanel.SuspendLayout();
			flowLayoutPanel.SuspendLayout();
			((ISupportInitialize)mainPictureBox).BeginInit();
			collapsiblePanel.SuspendLayout();
			((ISupportInitialize)collapsePictureBox).BeginInit();
			bottomPanel.SuspendLayout();
			flowLayoutPanel3.SuspendLayout();
			flowLayoutPanel2.SuspendLayout();
			flowLayoutPanel1.SuspendLayout();
			SuspendLayout();
			resources.ApplyResources(tableLayoutPanel, "tableLayoutPanel");
			tableLayoutPanel.Controls.Add(topPanel, 0, 0);
			tableLayoutPanel.Controls.Add(collapsiblePanel, 0, 1);
			tableLayoutPanel.Controls.Add(bottomPanel, 0, 2);
			tableLayoutPanel.Name = "tableLayoutPanel";
			topPanel.BackColor = SystemColors.ControlLightLight;
			topPanel.Controls.Add(flowLayoutPanel);
			topPanel.Controls.Add(messageLbl);
			topPanel.Controls.Add(headerLbl);
			topPanel.Controls.Add(mainPictureBox);
			resources.ApplyResources(topPanel, "topPanel");
			topPanel.Name = "topPanel";
			flowLayoutPanel.Controls.Add(swKBlbl);
			flowLayoutPanel.Controls.Add(kbLinkLabel);
			resources.ApplyResources(flowLayoutPanel, "flowLayoutPanel");
			flowLayoutPanel.Name = "flowLayoutPanel";
			resources.ApplyResources(swKBlbl, "swKBlbl");
			swKBlbl.Name = "swKBlbl";
			resources.ApplyResources(kbLinkLabel, "kbLinkLabel");
			kbLinkLabel.Name = "kbLinkLabel";
			kbLinkLabel.TabStop = true;
			kbLinkLabel.LinkClicked += LinkLabelLinkClicked;
			resources.ApplyResources(messageLbl, "messageLbl");
			messageLbl.Name = "messageLbl";
			resources.ApplyResources(headerLbl, "headerLbl");
			headerLbl.ForeColor = SystemColors.HotTrack;
			headerLbl.Name = "headerLbl";
			mainPictureBox.Image = Resources.error_icon_windows;
			resources.ApplyResources(mainPictureBox, "mainPictureBox");
			mainPictureBox.Name = "mainPictureBox";
			mainPictureBox.TabStop = false;
			collapsiblePanel.Controls.Add(okBtn);
			collapsiblePanel.Controls.Add(hideLbl);
			collapsiblePanel.Controls.Add(collapsePictureBox);
			resources.ApplyResources(collapsiblePanel, "collapsiblePanel");
			collapsiblePanel.Name = "collapsiblePanel";
			resources.ApplyResources(okBtn, "okBtn");
			okBtn.Name = "okBtn";
			okBtn.UseVisualStyleBackColor = true;
			okBtn.Click += OkBtnClick;
			resources.ApplyResources(hideLbl, "hideLbl");
			hideLbl.Name = "hideLbl";
			hideLbl.Click += HideLblClick;
			collapsePictureBox.Image = Resources.Open_Arrow;
			resources.ApplyResources(collapsePictureBox, "collapsePictureBox");
			collapsePictureBox.Name = "collapsePictureBox";
			collapsePictureBox.TabStop = false;
			collapsePictureBox.Click += CollapsePictureBoxClick;
			bottomPanel.Controls.Add(flowLayoutPanel3);
			bottomPanel.Controls.Add(flowLayoutPanel2);
			bottomPanel.Controls.Add(flowLayoutPanel1);
			resources.ApplyResources(bottomPanel, "bottomPanel");
			bottomPanel.Name = "bottomPanel";
			flowLayoutPanel3.Controls.Add(supportLbl);
			flowLayoutPanel3.Controls.Add(supportLinkLabel);
			resources.ApplyResources(flowLayoutPanel3, "flowLayoutPanel3");
			flowLayoutPanel3.Name = "flowLayoutPanel3";
			resources.ApplyResources(supportLbl, "supportLbl");
			supportLbl.Name = "supportLbl";
			resources.ApplyResources(supportLinkLabel, "supportLinkLabel");
			supportLinkLabel.Name = "supportLinkLabel";
			supportLinkLabel.TabStop = true;
			supportLinkLabel.LinkClicked += LinkLabelLinkClicked;
			flowLayoutPanel2.Controls.Add(helpLbl);
			flowLayoutPanel2.Controls.Add(diagnosticsLinkLabel);
			resources.ApplyResources(flowLayoutPanel2, "flowLayoutPanel2");
			flowLayoutPanel2.Name = "flowLayoutPanel2";
			resources.ApplyResources(helpLbl, "helpLbl");
			helpLbl.Name = "helpLbl";
			resources.ApplyResources(diagnosticsLinkLabel, "diagnosticsLinkLabel");
			diagnosticsLinkLabel.Name = "diagnosticsLinkLabel";
			diagnosticsLinkLabel.TabStop = true;
			diagnosticsLinkLabel.LinkClicked += LinkLabelLinkClicked;
			flowLayoutPanel1.Controls.Add(checkLbl);
			flowLayoutPanel1.Controls.Add(logLinkLabel);
			resources.ApplyResources(flowLayoutPanel1, "flowLayoutPanel1");
			flowLayoutPanel1.Name = "flowLayoutPanel1";
			resources.ApplyResources(checkLbl, "checkLbl");
			checkLbl.Name = "checkLbl";
			resources.ApplyResources(logLinkLabel, "logLinkLabel");
			logLinkLabel.Name = "logLinkLabel";
			logLinkLabel.TabStop = true;
			logLinkLabel.LinkClicked += LinkLabelLinkClicked;
			resources.ApplyResources(this, "$this");
			base.AutoScaleMode = AutoScaleMode.Font;
			base.Controls.Add(tableLayoutPanel);
			base.FormBorderStyle = FormBorderStyle.FixedSingle;
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "UnexpectedExceptionMessageBox";
			base.ShowIcon = false;
			tableLayoutPanel.ResumeLayout(false);
			topPanel.ResumeLayout(false);
			topPanel.PerformLayout();
			flowLayoutPanel.ResumeLayout(false);
			flowLayoutPanel.PerformLayout();
			((ISupportInitialize)mainPictureBox).EndInit();
			collapsiblePanel.ResumeLayout(false);
			collapsiblePanel.PerformLayout();
			((ISupportInitialize)collapsePictureBox).EndInit();
			bottomPanel.ResumeLayout(false);
			flowLayoutPanel3.ResumeLayout(false);
			flowLayoutPanel3.PerformLayout();
			flowLayoutPanel2.ResumeLayout(false);
			flowLayoutPanel2.PerformLayout();
			flowLayoutPanel1.ResumeLayout(false);
			flowLayoutPanel1.PerformLayout();
			ResumeLayout(false);
		}
	}
}
