using System.Drawing;
using System.Windows.Forms;
using ValteMex.Orion.Topology.Common.Enums;

namespace ValteMex.NTM.Client.NevronForm
{
    partial class EdgeTootip
    {
        private int _controlPosition;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EdgeTootip));
            this.mainContainer = new Infragistics.Win.Misc.UltraPanel();
            this.targetPanel = new System.Windows.Forms.TableLayoutPanel();
            this.targetLabel = new System.Windows.Forms.Label();
            this.targetPictureBox = new System.Windows.Forms.PictureBox();
            this.sourcePanel = new System.Windows.Forms.TableLayoutPanel();
            this.sourceLabel = new System.Windows.Forms.Label();
            this.sourcePictureBox = new System.Windows.Forms.PictureBox();
            this.mainContainer.ClientArea.SuspendLayout();
            this.mainContainer.SuspendLayout();
            this.targetPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.targetPictureBox)).BeginInit();
            this.sourcePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sourcePictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // mainContainer
            // 
            resources.ApplyResources(this.mainContainer, "mainContainer");
            this.mainContainer.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            // 
            // mainContainer.ClientArea
            // 
            this.mainContainer.ClientArea.Controls.Add(this.targetPanel);
            this.mainContainer.ClientArea.Controls.Add(this.sourcePanel);
            this.mainContainer.Name = "mainContainer";
            // 
            // targetPanel
            // 
            resources.ApplyResources(this.targetPanel, "targetPanel");
            this.targetPanel.Controls.Add(this.targetLabel, 1, 0);
            this.targetPanel.Controls.Add(this.targetPictureBox, 0, 0);
            this.targetPanel.Name = "targetPanel";
            // 
            // targetLabel
            // 
            resources.ApplyResources(this.targetLabel, "targetLabel");
            this.targetLabel.Name = "targetLabel";
            // 
            // targetPictureBox
            // 
            resources.ApplyResources(this.targetPictureBox, "targetPictureBox");
            this.targetPictureBox.Name = "targetPictureBox";
            this.targetPictureBox.TabStop = false;
            // 
            // sourcePanel
            // 
            resources.ApplyResources(this.sourcePanel, "sourcePanel");
            this.sourcePanel.Controls.Add(this.sourceLabel, 1, 0);
            this.sourcePanel.Controls.Add(this.sourcePictureBox, 0, 0);
            this.sourcePanel.Name = "sourcePanel";
            // 
            // sourceLabel
            // 
            resources.ApplyResources(this.sourceLabel, "sourceLabel");
            this.sourceLabel.Name = "sourceLabel";
            // 
            // sourcePictureBox
            // 
            resources.ApplyResources(this.sourcePictureBox, "sourcePictureBox");
            this.sourcePictureBox.Name = "sourcePictureBox";
            this.sourcePictureBox.TabStop = false;
            // 
            // EdgeTootip
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.mainContainer);
            this.Name = "EdgeTootip";
            this.mainContainer.ClientArea.ResumeLayout(false);
            this.mainContainer.ClientArea.PerformLayout();
            this.mainContainer.ResumeLayout(false);
            this.mainContainer.PerformLayout();
            this.targetPanel.ResumeLayout(false);
            this.targetPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.targetPictureBox)).EndInit();
            this.sourcePanel.ResumeLayout(false);
            this.sourcePanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sourcePictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private Infragistics.Win.Misc.UltraPanel mainContainer;
        private Label targetLabel;
        private PictureBox targetPictureBox;
        private Label sourceLabel;
        private PictureBox sourcePictureBox;
        private TableLayoutPanel targetPanel;
        private TableLayoutPanel sourcePanel;
    }
}
