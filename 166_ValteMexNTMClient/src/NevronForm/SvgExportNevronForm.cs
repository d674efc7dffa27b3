/*
 * A Windows Forms dialog that writes a Nevron drawing document to an SVG file. The constructor
 * builds the controls and keeps the document. Clicking Save asks for a path, and Export copies the
 * check box and combo box choices into an NSvgExporter before saving; the form then closes.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Nevron.Diagram;
using Nevron.Diagram.Extensions;
using ValteMex.NTM.MapModel.Interface;

namespace ValteMex.NTM.Client.NevronForm
{
    public class SvgExportNevronForm : System.Windows.Forms.Form, ISvgExportImport
    {
        /// <summary>
        /// The drawing to export. It is set once in the constructor and read by every Export call.
        /// </summary>
        private readonly NDrawingDocument nDocument;

        private IContainer components;
        private CheckBox cbCompress;
        private CheckBox cbEnabledImages;
        private CheckBox cbSvgHeader;
        private CheckBox cbEnableInteractivity;
        private ComboBox combImageFormat;
        private Button btSaveToFile;
        private Button btClose;
        private Label label1;
        private SaveFileDialog saveFileDialog;
        private BindingSource mapEntityBindingSource;

        public SvgExportNevronForm(NDrawingDocument nDrawDocument)
        {
            InitializeComponent();
            nDocument = nDrawDocument;
        }

        #region Events

        private void BtCloseClick(object sender, EventArgs e)
        {
            // Closes the application's active form rather than this instance, and does nothing
            // when no form is active.
            if (Form.ActiveForm != null)
            {
                Form.ActiveForm.Close();
            }
        }

        private void BtSaveToFileClick(object sender, EventArgs e)
        {
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                Export(saveFileDialog.FileName);
                // Closing happens only after Export returns, so if saving throws, the dialog stays
                // open.
                Close();
            }
        }

        /// <summary>
        /// Export a document to SVG file.
        /// </summary>
        /// <param name="filePath">File name and path</param>
        /// <returns>Result of operation</returns>
        public bool Export(string filePath)
        {
            var nSVGOptions = new NSvgExporter(nDocument)
            {
                Compress = cbCompress.Checked,
                AddSvgHeader = cbSvgHeader.Checked,
                EnableInteractivity = cbEnableInteractivity.Checked,
                EmbedImages = cbEnabledImages.Checked
            };

            if (combImageFormat.SelectedItem != null)
            {
                // If the selected text is not a member name, TryParse leaves imageFormat at the
                // enum's default, and that value is still assigned.
                Enum.TryParse<SvgEmbeddedImageFormat>(combImageFormat.SelectedItem.ToString(), out var imageFormat);
                nSVGOptions.EmbeddedImageFormat = imageFormat;
            }

            nSVGOptions.SaveToFile(filePath);

            // Always true here; no catch exists, so an exception from SaveToFile reaches the
            // caller.
            return true;
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Texts, layout and the five image-format items come from the form's resources. Only the
        /// SVG header box starts checked.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            var resources = new ComponentResourceManager(typeof(SvgExportNevronForm));
            cbCompress = new CheckBox();
            cbEnabledImages = new CheckBox();
            cbSvgHeader = new CheckBox();
            cbEnableInteractivity = new CheckBox();
            combImageFormat = new ComboBox();
            btSaveToFile = new Button();
            btClose = new Button();
            label1 = new Label();
            saveFileDialog = new SaveFileDialog();
            mapEntityBindingSource = new BindingSource(components);
            ((ISupportInitialize)mapEntityBindingSource).BeginInit();
            SuspendLayout();
            // 
            // cbCompress
            // 
            resources.ApplyResources(cbCompress, "cbCompress");
            cbCompress.Name = "cbCompress";
            // 
            // cbEnabledImages
            // 
            resources.ApplyResources(cbEnabledImages, "cbEnabledImages");
            cbEnabledImages.Name = "cbEnabledImages";
            // 
            // cbSvgHeader
            // 
            resources.ApplyResources(cbSvgHeader, "cbSvgHeader");
            cbSvgHeader.Checked = true;
            cbSvgHeader.CheckState = CheckState.Checked;
            cbSvgHeader.Name = "cbSvgHeader";
            // 
            // cbEnableInteractivity
            // 
            resources.ApplyResources(cbEnableInteractivity, "cbEnableInteractivity");
            cbEnableInteractivity.Name = "cbEnableInteractivity";
            // 
            // combImageFormat
            // 
            combImageFormat.Items.AddRange(new object[]
            {
                resources.GetObject("combImageFormat.Items"),
                resources.GetObject("combImageFormat.Items1"),
                resources.GetObject("combImageFormat.Items2"),
                resources.GetObject("combImageFormat.Items3"),
                resources.GetObject("combImageFormat.Items4")
            });
            resources.ApplyResources(combImageFormat, "combImageFormat");
            combImageFormat.Name = "combImageFormat";
            // 
            // btSaveToFile
            // 
            resources.ApplyResources(btSaveToFile, "btSaveToFile");
            btSaveToFile.Name = "btSaveToFile";
            btSaveToFile.Click += new EventHandler(BtSaveToFileClick);
            // 
            // btClose
            // 
            resources.ApplyResources(btClose, "btClose");
            btClose.Name = "btClose";
            btClose.Click += new EventHandler(BtCloseClick);
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // saveFileDialog
            // 
            saveFileDialog.DefaultExt = "svg";
            resources.ApplyResources(saveFileDialog, "saveFileDialog");
            // 
            // SvgExportNevronForm
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(label1);
            Controls.Add(btClose);
            Controls.Add(btSaveToFile);
            Controls.Add(combImageFormat);
            Controls.Add(cbEnableInteractivity);
            Controls.Add(cbSvgHeader);
            Controls.Add(cbEnabledImages);
            Controls.Add(cbCompress);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Name = "SvgExportNevronForm";
            ((ISupportInitialize)mapEntityBindingSource).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
