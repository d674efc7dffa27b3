namespace ValteMex.NTM.Client.Reports
{
    partial class ReportsForm
    {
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReportsForm));
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.toolStripDropDownButtonExport = new System.Windows.Forms.ToolStripDropDownButton();
            this.toCSVToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.printToolStripDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
            this.printPreviewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.printToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.optionsToolStripDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
            this.displayColumnsMenyItem = new System.Windows.Forms.ToolStripMenuItem();
            this.notApplySidebarFiltersMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.applySidebarFiltersMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSearchBox = new System.Windows.Forms.ToolStripTextBox();
            this.toolStripClearSearch = new System.Windows.Forms.ToolStripButton();
            this.toolStripSearch = new System.Windows.Forms.ToolStripButton();
            this.closeBtn = new System.Windows.Forms.Button();
            this.reportGrid = new System.Windows.Forms.DataGridView();
            this.printDocument = new System.Drawing.Printing.PrintDocument();
            this.printDialog = new System.Windows.Forms.PrintDialog();
            this.printPreviewDialog = new System.Windows.Forms.PrintPreviewDialog();
            this.toolStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.reportGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // toolStrip
            // 
            this.toolStrip.GripMargin = new System.Windows.Forms.Padding(0);
            this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripDropDownButtonExport,
            this.printToolStripDropDownButton,
            this.optionsToolStripDropDownButton,
            this.toolStripSearchBox,
            this.toolStripClearSearch,
            this.toolStripSearch});
            this.toolStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
            resources.ApplyResources(this.toolStrip, "toolStrip");
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            this.toolStrip.ShowItemToolTips = false;
            // 
            // toolStripDropDownButtonExport
            // 
            this.toolStripDropDownButtonExport.AutoToolTip = false;
            this.toolStripDropDownButtonExport.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toCSVToolStripMenuItem});
            this.toolStripDropDownButtonExport.Image = global::ValteMex.NTM.Client.Properties.Resources.Export_16x16;
            resources.ApplyResources(this.toolStripDropDownButtonExport, "toolStripDropDownButtonExport");
            this.toolStripDropDownButtonExport.Name = "toolStripDropDownButtonExport";
            // 
            // toCSVToolStripMenuItem
            // 
            this.toCSVToolStripMenuItem.Name = "toCSVToolStripMenuItem";
            resources.ApplyResources(this.toCSVToolStripMenuItem, "toCSVToolStripMenuItem");
            this.toCSVToolStripMenuItem.Click += new System.EventHandler(this.ToCsvToolStripMenuItemClick);
            // 
            // printToolStripDropDownButton
            // 
            this.printToolStripDropDownButton.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.printPreviewToolStripMenuItem,
            this.printToolStripMenuItem});
            this.printToolStripDropDownButton.Image = global::ValteMex.NTM.Client.Properties.Resources.print;
            resources.ApplyResources(this.printToolStripDropDownButton, "printToolStripDropDownButton");
            this.printToolStripDropDownButton.Name = "printToolStripDropDownButton";
            this.printToolStripDropDownButton.Tag = "";
            // 
            // printPreviewToolStripMenuItem
            // 
            this.printPreviewToolStripMenuItem.Name = "printPreviewToolStripMenuItem";
            resources.ApplyResources(this.printPreviewToolStripMenuItem, "printPreviewToolStripMenuItem");
            this.printPreviewToolStripMenuItem.Click += new System.EventHandler(this.PrintPreviewToolStripMenuItemClick);
            // 
            // printToolStripMenuItem
            // 
            this.printToolStripMenuItem.Name = "printToolStripMenuItem";
            resources.ApplyResources(this.printToolStripMenuItem, "printToolStripMenuItem");
            this.printToolStripMenuItem.Click += new System.EventHandler(this.PrintToolStripMenuItemClick);
            // 
            // optionsToolStripDropDownButton
            // 
            this.optionsToolStripDropDownButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.optionsToolStripDropDownButton.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.displayColumnsMenyItem,
            this.notApplySidebarFiltersMenuItem,
            this.applySidebarFiltersMenuItem});
            resources.ApplyResources(this.optionsToolStripDropDownButton, "optionsToolStripDropDownButton");
            this.optionsToolStripDropDownButton.Name = "optionsToolStripDropDownButton";
            // 
            // displayColumnsMenyItem
            // 
            this.displayColumnsMenyItem.Name = "displayColumnsMenyItem";
            resources.ApplyResources(this.displayColumnsMenyItem, "displayColumnsMenyItem");
            // 
            // notApplySidebarFiltersMenuItem
            // 
            this.notApplySidebarFiltersMenuItem.Name = "notApplySidebarFiltersMenuItem";
            resources.ApplyResources(this.notApplySidebarFiltersMenuItem, "notApplySidebarFiltersMenuItem");
            this.notApplySidebarFiltersMenuItem.Click += new System.EventHandler(this.NotApplySidebarFiltersMenuItemClick);
            // 
            // applySidebarFiltersMenuItem
            // 
            this.applySidebarFiltersMenuItem.Name = "applySidebarFiltersMenuItem";
            resources.ApplyResources(this.applySidebarFiltersMenuItem, "applySidebarFiltersMenuItem");
            this.applySidebarFiltersMenuItem.Click += new System.EventHandler(this.ApplySidebarFiltersMenuItemClick);
            // 
            // toolStripSearchBox
            // 
            this.toolStripSearchBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.toolStripSearchBox.Name = "toolStripSearchBox";
            resources.ApplyResources(this.toolStripSearchBox, "toolStripSearchBox");
            this.toolStripSearchBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ToolStripSearchBoxKeyDown);
            // 
            // toolStripClearSearch
            // 
            this.toolStripClearSearch.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripClearSearch.Image = global::ValteMex.NTM.Client.Properties.Resources.search_cancel;
            resources.ApplyResources(this.toolStripClearSearch, "toolStripClearSearch");
            this.toolStripClearSearch.Name = "toolStripClearSearch";
            this.toolStripClearSearch.Click += new System.EventHandler(this.ToolStripClearSearchClick);
            // 
            // toolStripSearch
            // 
            this.toolStripSearch.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripSearch.Image = global::ValteMex.NTM.Client.Properties.Resources.search_button;
            resources.ApplyResources(this.toolStripSearch, "toolStripSearch");
            this.toolStripSearch.Name = "toolStripSearch";
            this.toolStripSearch.Click += new System.EventHandler(this.ToolStripSearchClick);
            // 
            // closeBtn
            // 
            resources.ApplyResources(this.closeBtn, "closeBtn");
            this.closeBtn.Name = "closeBtn";
            this.closeBtn.UseVisualStyleBackColor = true;
            this.closeBtn.Click += new System.EventHandler(this.CloseBtnClick);
            // 
            // reportGrid
            // 
            this.reportGrid.AllowUserToAddRows = false;
            this.reportGrid.AllowUserToDeleteRows = false;
            this.reportGrid.AllowUserToOrderColumns = true;
            this.reportGrid.AllowUserToResizeRows = false;
            resources.ApplyResources(this.reportGrid, "reportGrid");
            this.reportGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.ColumnHeader;
            this.reportGrid.MultiSelect = false;
            this.reportGrid.Name = "reportGrid";
            this.reportGrid.ReadOnly = true;
            this.reportGrid.RowHeadersVisible = false;
            this.reportGrid.DataBindingComplete += new System.Windows.Forms.DataGridViewBindingCompleteEventHandler(this.ReportGridDataBindingComplete);
            this.reportGrid.Sorted += new System.EventHandler(this.ReportGridSorted);
            // 
            // printDialog
            // 
            this.printDialog.AllowPrintToFile = false;
            this.printDialog.Document = this.printDocument;
            this.printDialog.UseEXDialog = true;
            // 
            // printPreviewDialog
            // 
            resources.ApplyResources(this.printPreviewDialog, "printPreviewDialog");
            this.printPreviewDialog.Document = this.printDocument;
            this.printPreviewDialog.Name = "printPreviewDialog";
            this.printPreviewDialog.ShowIcon = false;
            // 
            // ReportsForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.reportGrid);
            this.Controls.Add(this.closeBtn);
            this.Controls.Add(this.toolStrip);
            this.Name = "ReportsForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Load += new System.EventHandler(this.ReportsFormLoad);
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.reportGrid)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ToolStrip toolStrip;
        private System.Windows.Forms.Button closeBtn;
        private System.Windows.Forms.DataGridView reportGrid;
        private System.Drawing.Printing.PrintDocument printDocument;
        private System.Windows.Forms.PrintDialog printDialog;
        private System.Windows.Forms.PrintPreviewDialog printPreviewDialog;
        private System.Windows.Forms.ToolStripDropDownButton printToolStripDropDownButton;
        private System.Windows.Forms.ToolStripMenuItem printPreviewToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem printToolStripMenuItem;
        private System.Windows.Forms.ToolStripDropDownButton optionsToolStripDropDownButton;
        private System.Windows.Forms.ToolStripMenuItem displayColumnsMenyItem;
        private System.Windows.Forms.ToolStripMenuItem applySidebarFiltersMenuItem;
        private System.Windows.Forms.ToolStripDropDownButton toolStripDropDownButtonExport;
        private System.Windows.Forms.ToolStripMenuItem toCSVToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem notApplySidebarFiltersMenuItem;
        private System.Windows.Forms.ToolStripTextBox toolStripSearchBox;
        private System.Windows.Forms.ToolStripButton toolStripClearSearch;
        private System.Windows.Forms.ToolStripButton toolStripSearch;
    }
}
