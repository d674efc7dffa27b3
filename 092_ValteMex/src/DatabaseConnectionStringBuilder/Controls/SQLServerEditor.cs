/*
 * Maps the server, user, password and database entries of a connection string onto form fields and
 * back, and fills the server and database drop-downs on demand. LoadProperties copies values from
 * the attached ConnectionProperties into the fields. SaveProperties resets those properties and
 * adds back only what the fields supply. Opening the database list calls SaveProperties first, so
 * the shared properties change even before the dialog's Save is pressed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Sql;
using System.Data.SqlClient;
using System.Windows.Forms;
using Microsoft.VisualStudio.Data;
using ValteMex.DatabaseConnectionStringBuilder.Localization;
using ValteMex.DatabaseConnectionStringBuilder.Resources;

namespace DatabaseConnectionStringBuilder.Controls
{
    public partial class SQLServerEditor : DataConnectionUIControl
    {
        /// <summary>
        /// Maps a connection string key to the control that shows its value; it is rebuilt on each
        /// LoadProperties.
        /// </summary>
        private Dictionary<string, Control> textControls = new Dictionary<string, Control>();

        public SQLServerEditor()
        {
            InitializeComponent();
        }

        public override void LoadProperties()
        {
            base.LoadProperties();

            // Cleared first because Dictionary.Add throws on a duplicate key and LoadProperties
            // may run more than once.
            textControls.Clear();
            textControls.Add("Data Source", cmbServerName);
            textControls.Add("User ID", txtUserName);
            textControls.Add("Password", txtPassword);
            textControls.Add("Initial Catalog", cmbDatabaseName);

            foreach (var entry in textControls)
            {
                // A missing key blanks the field, so no text from an earlier load is left behind.
                entry.Value.Text = ConnectionProperties.Contains(entry.Key) ? ConnectionProperties[entry.Key].ToString() : string.Empty;
            }

            if (ConnectionProperties.Contains("Integrated Security"))
            {
                // The values SSPI, true and yes, compared without regard to case, select Windows sign-in.
                // Any other value selects name and password.
                var integratedSecurity = ConnectionProperties["Integrated Security"].ToString().ToUpper();
                rdbUseWindowsIntegratedSecurity.Checked = integratedSecurity == "SSPI" || integratedSecurity == "TRUE" || integratedSecurity == "YES";
                rdbUseSpecificUserNamePassword.Checked = !rdbUseWindowsIntegratedSecurity.Checked;
            }
            else
            {
                // Checking this button fires its CheckedChanged handler, which enables the
                // credentials panel that starts out disabled.
                rdbUseSpecificUserNamePassword.Checked = true;
            }
        }


        public void SaveProperties()
        {
            // Every call starts from an empty set, so a blank field produces no entry at all
            // rather than an empty value; each key is added before its value is assigned.
            ConnectionProperties.Reset();

            if (cmbServerName.Text != string.Empty)
            {
                ConnectionProperties.Add("Data Source");
                ConnectionProperties["Data Source"] = cmbServerName.Text;
            }

            // Windows sign-in always writes SSPI, whatever was loaded, so a loaded "true" is saved
            // as "SSPI"; user name and password are then left out even if the fields still hold
            // text.
            if (rdbUseWindowsIntegratedSecurity.Checked)
            {
                ConnectionProperties.Add("Integrated Security");
                ConnectionProperties["Integrated Security"] = "SSPI";
            }

            if (rdbUseSpecificUserNamePassword.Checked)
            {
                if (txtUserName.Text != string.Empty)
                {
                    ConnectionProperties.Add("User ID");
                    ConnectionProperties["User ID"] = txtUserName.Text;
                }
                if (txtPassword.Text != string.Empty)
                {
                    ConnectionProperties.Add("Password");
                    ConnectionProperties["Password"] = txtPassword.Text;
                }
            }

            if (cmbDatabaseName.Text != string.Empty)
            {
                ConnectionProperties.Add("Initial Catalog");
                ConnectionProperties["Initial Catalog"] = cmbDatabaseName.Text;
            }
        }

        private void RdbUseSpecificUserNamePassword_CheckedChanged(object sender, EventArgs e)
        {
            // Keeps the user name and password fields usable only while name and password sign-in
            // is chosen.
            panelCredentials.Enabled = rdbUseSpecificUserNamePassword.Checked;
        }

        private void cmbServerName_DropDown(object sender, EventArgs e)
        {
            // The list is rebuilt each time the drop-down opens, so the search runs again every
            // time.
            LoadServersNamesList();
        }

        private void LoadServersNamesList()
        {
            Cursor = Cursors.WaitCursor;
            cmbServerName.Items.Clear();
            // GetDataSources blocks until the network search for SQL Server instances finishes,
            // which is why the wait cursor is shown.
            var sources = SqlDataSourceEnumerator.Instance.GetDataSources();
            foreach (DataRow source in sources.Rows)
            {
                cmbServerName.Items.Add(source[sources.Columns["ServerName"]].ToString());
            }
            Cursor = Cursors.Default;
        }

        private void cmbDatabaseName_DropDown(object sender, EventArgs e)
        {
            LoadDatabasesList();
        }

        private void LoadDatabasesList()
        {
            Cursor = Cursors.WaitCursor;
            cmbDatabaseName.Items.Clear();

            var factory = SqlClientFactory.Instance;
            DbConnection conn = factory.CreateConnection();
            // Writes the on-screen server and sign-in into the shared properties so the query
            // connects with them; this replaces whatever the properties held before.
            SaveProperties();
            conn.ConnectionString = ConnectionProperties.ToFullString();
            DbCommand comm = factory.CreateCommand();
            // sp_databases is a system stored procedure whose first result column is the database
            // name, the value added below.
            comm.CommandText = "sp_databases";
            comm.CommandType = CommandType.StoredProcedure;
            comm.Connection = conn;
            try
            {
                conn.Open();
                // CloseConnection closes the connection when the reader is disposed; the finally
                // block covers failures before the reader exists.
                using (DbDataReader reader = comm.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    while (reader.Read())
                    {
                        cmbDatabaseName.Items.Add(reader[0]);
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure such as an unreachable server or a rejected sign-in is shown in a
                // message box, and the list keeps only what was read before it.
                MessageBox.Show(ex.Message, LocalizedString.GetString("Connection_String_Editor"), MessageBoxButtons.OK, MessageBoxIcon.Error);

            }
            finally
            {
                if (conn.State == ConnectionState.Open)
                {
                    conn.Close();
                }
            }

            Cursor = Cursors.Default;
        }
    }
}
