/*
 * Shows a dialog that parses a connection string into one properties object shared with an
 * embedded SQL Server editor, which fills its fields from it. Test and Save first have the editor
 * write its fields back, so what is tested or returned by ConnectionString matches the screen.
 */
using ValteMex.DatabaseConnectionStringBuilder.Classes;
using System;
using System.Windows.Forms;
using DatabaseConnectionStringBuilder.Controls;
using ValteMex.DatabaseConnectionStringBuilder.Localization;

namespace DatabaseConnectionStringBuilder
{
    public partial class ConnectionStringBuilder : Form
    {
        private SwDataConnectionProperties properties;
        private SQLServerEditor editor;

        public string ConnectionString => properties.ToFullString();

        public ConnectionStringBuilder(string connectionString)
        {
            InitializeComponent();

            // The case-insensitive comparer makes key lookups ignore case, so a parsed "data
            // source" still matches the editor's "Data Source".
            properties = new SwDataConnectionProperties (new System.Collections.CaseInsensitiveComparer(), '=', ';')
            {
                IsExtensible = true
            };

            properties.Parse(connectionString);

            editor = new SQLServerEditor();

            // Initialize must come before LoadProperties, because the object handed over here is
            // what the editor later reads and writes as ConnectionProperties.
            editor.Initialize(properties);
            editor.LoadProperties();

            Controls.Add(editor);
        }

        private void BtnTestConnection_Click(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            editor.SaveProperties();
            properties.Test();
            Cursor = Cursors.Default;
        }

        private void BtnSave_Click(object sender, EventArgs e)
        {
            editor.SaveProperties();
            DialogResult = DialogResult.OK;
            Close();
        }

        private void BtnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }
    }
}
