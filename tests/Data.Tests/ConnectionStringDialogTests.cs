using System;
using System.Linq;
using System.Windows.Forms;
using DatabaseConnectionStringBuilder;
using Xunit;

namespace Data.Tests
{
    public class ConnectionStringDialogTests
    {
        [Fact]
        public void Dialog_ShowsTheConnectionAndGivesBackTheEditedString()
        {
            // The caller's part (none is in the tree): open the dialog over a connection string,
            // read ConnectionString once it closes with OK.
            var dialog = new ConnectionStringBuilder("Data Source=dbhost;Initial Catalog=Orion;User ID=orion;Password=secret");
            Control Find(string name) => dialog.Controls.Find(name, true).Single();
            string shown = null;
            Exception error = null;
            var timer = new Timer { Interval = 500 };
            timer.Tick += (s, e) =>
            {
                timer.Stop();
                try
                {
                    shown = string.Join("|", Find("cmbServerName").Text, Find("cmbDatabaseName").Text, Find("txtUserName").Text);
                    Find("cmbDatabaseName").Text = "NTM";
                    ((Button)Find("btnSave")).PerformClick();
                }
                catch (Exception ex) { error = ex; dialog.Close(); }
            };
            timer.Start();
            var result = dialog.ShowDialog();
            timer.Dispose();
            if (error != null)
                throw error;

            Assert.Equal("dbhost|Orion|orion", shown);
            Assert.Equal(DialogResult.OK, result);
            Assert.Equal("Data Source=dbhost;User ID=orion;Password=secret;Initial Catalog=NTM;", dialog.ConnectionString);
        }
    }
}
