/*
 * Displays a borderless, draggable splash that reports the licensing state and offers continue,
 * activate, buy, free-tool and extend-trial buttons. The owner picks a state by calling one of the
 * Show methods. Each one sets the caption, enables or hides buttons, arranges them into fixed
 * vertical slots and resizes the caption to fit its text. Continue, activate and extend-trial
 * clicks are only forwarded as events for the owner to handle, while buy-now opens a purchase URL
 * and free-tool installs a local license file itself. Escape, the close image or a found free-tool
 * file close the form.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using ValteMex.Licensing.Gen4.Extensions;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Licensing.Gen4.Utils;

namespace ValteMex.Licensing.Gen4.UI
{
	using Resources = Properties.Resources;
	internal class ProductSplash : Form
	{
		private static readonly ValteMex.Logging.Log _log = new ValteMex.Logging.Log();
		private readonly ILicenseServices licServices;
		public event EventHandler ActivateButtonClick;
		public event EventHandler TrialButtonClick;
		public event EventHandler ExtendTrialButtonClick;
		/// <summary>
		/// Five button slots, 29 pixels apart, stacking upward from the bottom slot at y=249 to the
		/// top slot at y=133.
		/// </summary>
		readonly Point button1Location = new Point(65, 249);
		readonly Point button2Location = new Point(65, 220);
		readonly Point button3Location = new Point(65, 191);
		readonly Point button4Location = new Point(65, 162);
		readonly Point button5Location = new Point(65, 133);
		/// <summary>
		/// Built once from the product name and license version, and opened by the buy-now button.
		/// </summary>
		readonly string buyNowURL;

		private IContainer components;
		private Button continueBtn;
		private Button activateButton;
		private Label splashCaptionLbl;
		private Button buyNowBtn;
		private Button extendTrialBtn;
		private Button freeToolBtn;
		private PictureBox closePictureBox;

		public ProductSplash(ILicenseServices services, ActivationParameters activationParams)
		{
			if (activationParams == null) throw new ArgumentNullException(nameof(activationParams));
			if (activationParams.ProductName == null) throw new ArgumentNullException(nameof(activationParams.ProductName));
			// Zero is rejected; the version feeds both the purchase URL and the product resource
			// lookup below.
			if (activationParams.LicenseVersion == 0) throw new ArgumentOutOfRangeException(nameof(activationParams.LicenseVersion));

			this.buyNowURL = string.Format(Resources.BuyNowURL_Format, activationParams.ProductName, activationParams.LicenseVersion);
			this.Text = this.Name = string.Format(Resources.Splash_Title_Format, activationParams.ProductName);
			this.licServices = services ?? new LicenseServiceSource().Services();
			this.Visible = false; // Fixes a problem where the window would appear briefly, then hide, then show
			InitializeComponent();
			try
			{
				// Uses the product-specific banner when its resources exist, otherwise the default
				// resources. Any failure is swallowed and the designer banner stays.
				ResourceManager rm = ProductMetaDataHelper.GetProductResourceManager(activationParams.ProductName, activationParams.LicenseVersion) ?? ProductMetaDataHelper.GetDefaultResourceManager();
				BackgroundImage = (Bitmap)rm.GetObject("SPLASH_BANNER");
			}
			catch //if an invalid product name is given, just use the default splash
			{
			}
			// Replaces the designer placeholder texts with localized ones. The Show methods then
			// override the caption and continue text for each state.
			UpdateTexts();
		}

		void UpdateTexts()
		{
			continueBtn.Text = Resources.Splash_Button_Continue_Eval;
			buyNowBtn.Text = Resources.Splash_Button_BuyNow;
			freeToolBtn.Text = Resources.Splash_Button_FreeTool;
			activateButton.Text = Resources.LICFCODE_AK0_4;
			splashCaptionLbl.Text = Resources.LICFCODE_AK0_5;
			extendTrialBtn.Text = Resources.LICFCODE_AK0_6;
		}

		public void ShowFreeTool()
		{
			splashCaptionLbl.Text = Resources.Splash_FreeTool_Caption;
			freeToolBtn.Text = Resources.Splash_Button_FreeTool;
			continueBtn.Text = Resources.Splash_Button_Continue_Free;
			continueBtn.Enabled = true;
			// Free-tool mode keeps continue at the bottom, with activate, buy-now, free-tool and
			// extend-trial stacked above it.
			PositionButtons(continueBtn, activateButton, buyNowBtn, freeToolBtn, extendTrialBtn);
			RecalculateHeight(splashCaptionLbl, 313, 6);
		}
		public void ShowTempKey(int remainingDays)
		{
			continueBtn.Text = Resources.Splash_Button_Continue_Temp;
			splashCaptionLbl.Text = string.Format(Resources.Splash_TempKey_DaysLeftFormat, remainingDays);
			// Only continue and buy-now are moved; the other buttons keep their current locations
			// and visibility.
			PositionButtons(continueBtn, buyNowBtn, null, null, null);
			RecalculateHeight(splashCaptionLbl, 313, 6);
		}
		public void ShowEval(int remainingEvalDays, bool isExtension)
		{
			continueBtn.Enabled = true;
			if (isExtension)
				splashCaptionLbl.Text = string.Format(Resources.Splash_Eval_Ext_DaysLeftFormat, remainingEvalDays);
			else
				splashCaptionLbl.Text = string.Format(Resources.Splash_Eval_Initial_DaysLeftFormat, remainingEvalDays);
			PositionButtons(continueBtn, activateButton, buyNowBtn, freeToolBtn, extendTrialBtn);
			RecalculateHeight(splashCaptionLbl, 313, 6);
		}
		public void ShowEvalExpired(bool supportsFreeTool, bool supportEvalExtension)
		{
			continueBtn.Enabled = false;
			supportEvalExtension = false; // Don't allow evaluation extentions for now
			extendTrialBtn.Visible = supportEvalExtension;
			extendTrialBtn.Enabled = supportEvalExtension;
			splashCaptionLbl.Text = Resources.Splash_Eval_Initial_Expired;
			// With free-tool support, free-tool takes the third slot above activate and buy-now
			// the fourth. Otherwise buy-now takes the third slot and the hidden buttons fill the
			// upper slots.
			if (supportsFreeTool)
			{
				freeToolBtn.Visible = true;
				if (supportEvalExtension)
					PositionButtons(continueBtn, activateButton, freeToolBtn, extendTrialBtn, buyNowBtn);
				else
					PositionButtons(continueBtn, activateButton, freeToolBtn, buyNowBtn, extendTrialBtn);
			}
			else
			{
				if(supportEvalExtension)
					PositionButtons(continueBtn, activateButton, extendTrialBtn, buyNowBtn, freeToolBtn);
				else
					PositionButtons(continueBtn, activateButton, buyNowBtn, freeToolBtn, extendTrialBtn);
			}
			RecalculateHeight(splashCaptionLbl, 313, 6);
		}
		public void ShowEvalExtensionExpired(bool supportsFreeTool)
		{
			continueBtn.Enabled = false;
			splashCaptionLbl.Text = Resources.Splash_Eval_Ext_Expired;
			if (supportsFreeTool)
			{
				freeToolBtn.Visible = true;
				PositionButtons(continueBtn, activateButton, freeToolBtn, buyNowBtn, extendTrialBtn);
			}
			else
			{
				PositionButtons(continueBtn, activateButton, buyNowBtn, freeToolBtn, extendTrialBtn);
			}
			RecalculateHeight(splashCaptionLbl, 313, 6);
		}
		public void ShowNoLicenseInstalled()
		{
			continueBtn.Enabled = false;
			continueBtn.Visible = false;
			splashCaptionLbl.Text = Resources.Splash_NoLicense;
			// Activate takes the bottom slot and buy-now the next, while the hidden continue
			// button is parked in the third.
			PositionButtons(activateButton, buyNowBtn, continueBtn, extendTrialBtn, freeToolBtn);
			RecalculateHeight(splashCaptionLbl, 313, 6);
		}

		/// <summary>
		/// Assigns the buttons to slots 1 to 5, counting from the bottom. A null argument skips its
		/// slot and moves no button there, e.g. ShowTempKey passes nulls for the top three.
		/// </summary>
		void PositionButtons(Button btn1, Button btn2, Button btn3, Button btn4, Button btn5)
		{
			if (btn1 != null) btn1.Location = button1Location;
			if (btn2 != null) btn2.Location = button2Location;
			if (btn3 != null) btn3.Location = button3Location;
			if (btn4 != null) btn4.Location = button4Location;
			if (btn5 != null) btn5.Location = button5Location;
		}

		private void activateButton_Click(object sender, EventArgs e)
		{
			if (ActivateButtonClick != null)
				ActivateButtonClick(this, e);
		}

		private void trialButton_Click(object sender, EventArgs e)
		{
			if (TrialButtonClick != null)
				TrialButtonClick(this, e);
		}

		private void buyNowBtn_Click(object sender, EventArgs e)
		{
			Process.Start(buyNowURL);
		}

		private void ProductSplash_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyData == Keys.Escape) Close();
		}

		private void extendTrialBtn_Click(object sender, EventArgs e)
		{
			if (ExtendTrialButtonClick != null)
				ExtendTrialButtonClick(this, e);
		}

		private void freeToolBtn_Click(object sender, EventArgs e)
		{
			string path;
			// Acts only when a free-tool license file is found. It then loads that file, accepting
			// only FreeTool-type licenses, logs any failure and closes the splash either way.
			if (Utility.FreeToolLicenseFileExists(out path) && path != null)
			{
				try
				{
					licServices.GetService<ILicenseStore>().LoadNonNodeLockFile(path, x => x.LicenseType == LicenseType.FreeTool);
				}
				catch (Exception ex)
				{
					_log.Error("An exception was caught when trying to install the free tool license file.", ex);
				}
				Close();
			}
		}

		private void ProductSplash_Shown(object sender, EventArgs e)
		{
			// Clears the designer's TopMost after first display, so the splash opens in front but
			// does not stay above other windows.
			TopMost = false;
		}

		private void closePictureBox_MouseEnter(object sender, EventArgs e)
		{
			closePictureBox.Image = Resources.button_x_03_mouseover;
		}

		private void closePictureBox_MouseLeave(object sender, EventArgs e)
		{
			closePictureBox.Image = Resources.button_x_03;
		}

		private void closePictureBox_Click(object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Drag state: whether a button is held and the press point in client coordinates, shared
		/// by the form's and the caption label's mouse handlers.
		/// </summary>
		private bool isMouseDown = false;
		private int xLast;
		private int yLast;

		private void ProductSplash_MouseUp(object sender, MouseEventArgs e)
		{
			isMouseDown = false;
		}

		private void ProductSplash_MouseMove(object sender, MouseEventArgs e)
		{
			if (isMouseDown)
			{
				// Moves the form by the pointer's offset from the press point. The client origin
				// moves with the form, so pressing at X=10 and moving to X=15 shifts Left by 5,
				// and the next event reads about X=10 again.
				var yNew = Top + (e.Y - yLast);
				var xNew = Left + (e.X - xLast);
				Location = new Point(xNew, yNew);
			}
		}
		private void ProductSplash_MouseDown(object sender, MouseEventArgs e)
		{
			this.isMouseDown = true;
			xLast = e.X;
			yLast = e.Y;
		}

		private void ProductSplash_Load(object sender, EventArgs e)
		{
			// Resets the outer size to the designer client size, which matches because the form
			// has no border, and resets the caption position, then fits the caption height to its
			// text.
			Height = 286;
			Width = 334;
			//NOTE recalculate the control positions
			this.splashCaptionLbl.Top = 70;
			this.splashCaptionLbl.Left = 12;
			RecalculateHeight(splashCaptionLbl, 313, 6);
		}

		void RecalculateHeight(Label lbl, int width, int margin)
		{
			using (var g = this.CreateGraphics())
			{
				// Measures the text wrapped at the given width and sets the caption height to the
				// rounded-up height plus the margin, e.g. 43.2 pixels with margin 6 gives 50.
				var sz = g.MeasureString(lbl.Text, lbl.Font, width);
				splashCaptionLbl.Height = (int)Math.Ceiling(sz.Height) + margin;
			}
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
			this.continueBtn = new Button();
			this.activateButton = new Button();
			this.splashCaptionLbl = new Label();
			this.buyNowBtn = new Button();
			this.extendTrialBtn = new Button();
			this.freeToolBtn = new Button();
			this.closePictureBox = new PictureBox();
			((ISupportInitialize)(this.closePictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// continueBtn
			// 
			this.continueBtn.Location = new Point(65, 249);
			this.continueBtn.Name = "continueBtn";
			this.continueBtn.Size = new Size(210, 23);
			this.continueBtn.TabIndex = 0;
			this.continueBtn.Text = "button1";
			this.continueBtn.UseVisualStyleBackColor = true;
			this.continueBtn.Click += new EventHandler(this.trialButton_Click);
			// 
			// activateButton
			// 
			this.activateButton.Location = new Point(65, 220);
			this.activateButton.Name = "activateButton";
			this.activateButton.Size = new Size(210, 23);
			this.activateButton.TabIndex = 1;
			this.activateButton.Text = "Enter Licensing Information";
			this.activateButton.UseVisualStyleBackColor = true;
			this.activateButton.Click += new EventHandler(this.activateButton_Click);
			// 
			// splashCaptionLbl
			// 
			this.splashCaptionLbl.BackColor = SystemColors.Window;
			this.splashCaptionLbl.Font = new Font("Microsoft Sans Serif", 11.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.splashCaptionLbl.Location = new Point(12, 70);
			this.splashCaptionLbl.Name = "splashCaptionLbl";
			this.splashCaptionLbl.Size = new Size(313, 60);
			this.splashCaptionLbl.TabIndex = 2;
			this.splashCaptionLbl.Text = "Your evaluation period expires in 21 days";
			this.splashCaptionLbl.TextAlign = ContentAlignment.TopCenter;
			this.splashCaptionLbl.MouseMove += new MouseEventHandler(this.ProductSplash_MouseMove);
			this.splashCaptionLbl.MouseDown += new MouseEventHandler(this.ProductSplash_MouseDown);
			this.splashCaptionLbl.MouseUp += new MouseEventHandler(this.ProductSplash_MouseUp);
			// 
			// buyNowBtn
			// 
			this.buyNowBtn.Location = new Point(65, 191);
			this.buyNowBtn.Name = "buyNowBtn";
			this.buyNowBtn.Size = new Size(210, 23);
			this.buyNowBtn.TabIndex = 3;
			this.buyNowBtn.Text = "Buy Now!";
			this.buyNowBtn.UseVisualStyleBackColor = true;
			this.buyNowBtn.Click += new EventHandler(this.buyNowBtn_Click);
			// 
			// extendTrialBtn
			// 
			this.extendTrialBtn.Location = new Point(65, 133);
			this.extendTrialBtn.Name = "extendTrialBtn";
			this.extendTrialBtn.Size = new Size(210, 23);
			this.extendTrialBtn.TabIndex = 4;
			this.extendTrialBtn.Text = "Extend Evaluation";
			this.extendTrialBtn.UseVisualStyleBackColor = true;
			this.extendTrialBtn.Visible = false;
			this.extendTrialBtn.Click += new EventHandler(this.extendTrialBtn_Click);
			// 
			// freeToolBtn
			// 
			this.freeToolBtn.Location = new Point(65, 162);
			this.freeToolBtn.Name = "freeToolBtn";
			this.freeToolBtn.Size = new Size(210, 23);
			this.freeToolBtn.TabIndex = 5;
			this.freeToolBtn.Text = "Freeware Mode";
			this.freeToolBtn.UseVisualStyleBackColor = true;
			this.freeToolBtn.Visible = false;
			this.freeToolBtn.Click += new EventHandler(this.freeToolBtn_Click);
			// 
			// closePictureBox
			// 
			this.closePictureBox.BackColor = Color.Transparent;
			this.closePictureBox.BackgroundImage = Resources.button_x_03;
			this.closePictureBox.BackgroundImageLayout = ImageLayout.Center;
			this.closePictureBox.Image = Resources.button_x_03;
			this.closePictureBox.Location = new Point(318, 0);
			this.closePictureBox.Name = "closePictureBox";
			this.closePictureBox.Size = new Size(16, 16);
			this.closePictureBox.TabIndex = 6;
			this.closePictureBox.TabStop = false;
			this.closePictureBox.MouseLeave += new EventHandler(this.closePictureBox_MouseLeave);
			this.closePictureBox.Click += new EventHandler(this.closePictureBox_Click);
			this.closePictureBox.MouseEnter += new EventHandler(this.closePictureBox_MouseEnter);
			// 
			// ProductSplash
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackgroundImage = Resources.SPLASH_BANNER;
			this.BackgroundImageLayout = ImageLayout.None;
			this.ClientSize = new Size(334, 286);
			this.Controls.Add(this.freeToolBtn);
			this.Controls.Add(this.extendTrialBtn);
			this.Controls.Add(this.buyNowBtn);
			this.Controls.Add(this.splashCaptionLbl);
			this.Controls.Add(this.activateButton);
			this.Controls.Add(this.continueBtn);
			this.Controls.Add(this.closePictureBox);
			this.DoubleBuffered = true;
			this.FormBorderStyle = FormBorderStyle.None;
			this.Icon = Resources.ValteMexIcon;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ProductSplash";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "ProductSplash";
			this.TopMost = true;
			this.Load += new EventHandler(this.ProductSplash_Load);
			this.MouseUp += new MouseEventHandler(this.ProductSplash_MouseUp);
			this.Shown += new EventHandler(this.ProductSplash_Shown);
			this.MouseDown += new MouseEventHandler(this.ProductSplash_MouseDown);
			this.MouseMove += new MouseEventHandler(this.ProductSplash_MouseMove);
			this.KeyDown += new KeyEventHandler(this.ProductSplash_KeyDown);
			((ISupportInitialize)(this.closePictureBox)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
