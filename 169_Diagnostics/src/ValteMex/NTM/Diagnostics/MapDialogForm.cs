/*
 * Modal dialog that collects a map file path, a saved password for it and a list of SNMP walk
 * files. Browse fills the path box and looks up a stored credential keyed by that path. OK accepts
 * only a path that exists on disk and returns DialogResult.OK, while Cancel clears the map and
 * password. The caller reads MapFile, Password and SnmpWalkFiles after ShowDialog returns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using ValteMex.NTM.Security.Credentials;

namespace ValteMex.NTM.Diagnostics
{
    public class MapDialogForm : Form
    {
        /// <summary>
        /// Replaces the designer texts with strings for the current UI culture. Delete starts
        /// disabled because the walk list starts empty.
        /// </summary>
        public MapDialogForm()
        {
            InitializeComponent();
            lblTitle.Text = GetString("DIAGNOSTICS_Title");
            btnBrowse.Text = GetString("DIAGNOSTICS_Browse");
            Text = GetString("DIAGNOSTICS_FormTitle");
            label1.Text = GetString("DIAGNOSTICS_MapFile");
            bntOk.Text = GetString("DIAGNOSTICS_OK");
            btnCancel.Text = GetString("DIAGNOSTICS_Cancel");

            buttonDelete.Enabled = false;
        }

        public string MapFile { get; private set; }
        /// <summary>
        /// Only Browse sets this, so a path typed by hand leaves it at its earlier value, which is
        /// null at first.
        /// </summary>
        public string Password { get; private set; }

        /// <summary>
        /// Returns a new list of the listed paths in display order, so changing the list does not
        /// change the dialog.
        /// </summary>
        public List<string> SnmpWalkFiles
        {
            get { return listBoxSnmpWalks.Items.Cast<string>().ToList(); }
        }

        /// <summary>
        /// Loads the strings assembly from the running assembly's folder on every call. It then
        /// reads the named entry through a ResourceManager built for that assembly's Resources
        /// type.
        /// </summary>
        private string GetString(string resourceName)
        {
            Assembly assembly = Assembly.LoadFile(Path.Combine(
              Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
              "ValteMex.NTM.Strings.dll"));
            Type resources = assembly.GetType("ValteMex.NTM.Strings.Resources");

            var resMan = new ResourceManager(resources.FullName, resources.Module.Assembly);
            return resMan.GetString(resourceName, CultureInfo.CurrentUICulture);
        }

        /// <summary>
        /// Cancel's DialogResult, set in InitializeComponent, is what ShowDialog returns, so
        /// callers never see a map here.
        /// </summary>
        private void BtnCancelClick(object sender, EventArgs e)
        {
            MapFile = null;
            Password = null;
            Close();
        }

        private void BntOkClick(object sender, EventArgs e)
        {
            // The existence check uses the text as typed, while MapFile stores it trimmed. A
            // missing file shows the red error and keeps the dialog open.
            if (!File.Exists(txtMapFile.Text))
            {
                lblMapFileError.Text = "*" + GetString("DIAGNOSTICS_IncorrectMapFilePath");
                lblMapFileError.Visible = true;
                return;
            }

            MapFile = txtMapFile.Text.Trim();
            DialogResult = DialogResult.OK;
            Close();
        }

        private void BtnBrowseClick(object sender, EventArgs e)
        {
            var dialog = new OpenFileDialog { Filter = "Network Topology Map|*.sntm;", ShowHelp = true };

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                txtMapFile.Text = dialog.FileName.Trim();

                // Looks up a stored credential keyed by the selected map path and reads it only
                // when one exists; its password (null when there is none) opens the map.
                var provider = new ManagedCredential(txtMapFile.Text);
                if (provider.Exists())
                {
                    provider.Read();
                }
                Password = provider.Password;
            }
        }

        private void TxtMapFileTextChanged(object sender, EventArgs e)
        {
            lblMapFileError.Visible = false;
        }

        private void TxtPasswordTextChanged(object sender, EventArgs e)
        {
            lblMapFileError.Visible = false;
        }

        private void ButtonAddClick(object sender, EventArgs e)
        {
            var dialog = new OpenFileDialog
            {
                Filter = @"SNMP Walks (*.txt;*.xml)|*.txt;*.xml",
                Multiselect = true,
                ShowHelp = true
            };

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                foreach (var item in dialog.FileNames)
                {
                    // Contains compares whole strings exactly, so a listed path is skipped but the
                    // same path in different letter case is added.
                    if (!listBoxSnmpWalks.Items.Contains(item))
                    {
                        listBoxSnmpWalks.Items.Add(item);
                    }
                }

                // Delete is enabled whenever the list has entries, whether or not any are
                // selected.
                buttonDelete.Enabled = listBoxSnmpWalks.Items.Count > 0;
            }
        }

        private void ButtonDeleteClick(object sender, EventArgs e)
        {
            if (listBoxSnmpWalks.SelectedIndices.Count > 0)
            {
                // Selected items are copied out first because each removal changes the live
                // SelectedItems collection.
                var itemsToRemove = new object[listBoxSnmpWalks.SelectedItems.Count];

                listBoxSnmpWalks.SelectedItems.CopyTo(itemsToRemove, 0);

                foreach (var item in itemsToRemove)
                {
                    listBoxSnmpWalks.Items.Remove(item);
                }
            }

            buttonDelete.Enabled = listBoxSnmpWalks.Items.Count != 0;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// AcceptButton sends Enter to BntOkClick, and CancelButton sends Escape to the Cancel
        /// handler.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MapDialogForm));
            this.label1 = new System.Windows.Forms.Label();
            this.txtMapFile = new System.Windows.Forms.TextBox();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.bntOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.lblTitle = new System.Windows.Forms.Label();
            this.lblMapFileError = new System.Windows.Forms.Label();
            this.labelAttachedSnmpWalks = new System.Windows.Forms.Label();
            this.listBoxSnmpWalks = new System.Windows.Forms.ListBox();
            this.buttonBrowseWalks = new System.Windows.Forms.Button();
            this.buttonDelete = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // txtMapFile
            // 
            resources.ApplyResources(this.txtMapFile, "txtMapFile");
            this.txtMapFile.Name = "txtMapFile";
            this.txtMapFile.TextChanged += new System.EventHandler(this.TxtMapFileTextChanged);
            // 
            // btnBrowse
            // 
            resources.ApplyResources(this.btnBrowse, "btnBrowse");
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new System.EventHandler(this.BtnBrowseClick);
            // 
            // bntOk
            // 
            resources.ApplyResources(this.bntOk, "bntOk");
            this.bntOk.Name = "bntOk";
            this.bntOk.UseVisualStyleBackColor = true;
            this.bntOk.Click += new System.EventHandler(this.BntOkClick);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.BtnCancelClick);
            // 
            // lblTitle
            // 
            resources.ApplyResources(this.lblTitle, "lblTitle");
            this.lblTitle.Name = "lblTitle";
            // 
            // lblMapFileError
            // 
            resources.ApplyResources(this.lblMapFileError, "lblMapFileError");
            this.lblMapFileError.ForeColor = System.Drawing.Color.Red;
            this.lblMapFileError.Name = "lblMapFileError";
            // 
            // labelAttachedSnmpWalks
            // 
            resources.ApplyResources(this.labelAttachedSnmpWalks, "labelAttachedSnmpWalks");
            this.labelAttachedSnmpWalks.Name = "labelAttachedSnmpWalks";
            // 
            // listBoxSnmpWalks
            // 
            this.listBoxSnmpWalks.FormattingEnabled = true;
            resources.ApplyResources(this.listBoxSnmpWalks, "listBoxSnmpWalks");
            this.listBoxSnmpWalks.Name = "listBoxSnmpWalks";
            this.listBoxSnmpWalks.SelectionMode = System.Windows.Forms.SelectionMode.MultiSimple;
            // 
            // buttonBrowseWalks
            // 
            resources.ApplyResources(this.buttonBrowseWalks, "buttonBrowseWalks");
            this.buttonBrowseWalks.Name = "buttonBrowseWalks";
            this.buttonBrowseWalks.UseVisualStyleBackColor = true;
            this.buttonBrowseWalks.Click += new System.EventHandler(this.ButtonAddClick);
            // 
            // buttonDelete
            // 
            resources.ApplyResources(this.buttonDelete, "buttonDelete");
            this.buttonDelete.Name = "buttonDelete";
            this.buttonDelete.UseVisualStyleBackColor = true;
            this.buttonDelete.Click += new System.EventHandler(this.ButtonDeleteClick);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::ValteMex.NTM.Diagnostics.Properties.Resources.icon_info;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // MapDialogForm
            // 
            this.AcceptButton = this.bntOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.buttonDelete);
            this.Controls.Add(this.buttonBrowseWalks);
            this.Controls.Add(this.listBoxSnmpWalks);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.labelAttachedSnmpWalks);
            this.Controls.Add(this.lblMapFileError);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.bntOk);
            this.Controls.Add(this.btnBrowse);
            this.Controls.Add(this.txtMapFile);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MapDialogForm";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }


        private IContainer components;
        private Label label1;
        private TextBox txtMapFile;
        private Button btnBrowse;
        private Button bntOk;
        private Button btnCancel;
        private Label lblTitle;
        private Label lblMapFileError;
        private Label labelAttachedSnmpWalks;
        private ListBox listBoxSnmpWalks;
        private Button buttonBrowseWalks;
        private Button buttonDelete;
        private Label label3;
        private PictureBox pictureBox1;
    }
}
