using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ValteMex.NTM.BusinessLayer.Models;
using ValteMex.NTM.Client.Helpers;
using ValteMex.NTM.Client.NetworkScan.Controls;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.DAL.Contracts;
using ValteMex.NTM.Data.Models;
using ValteMex.NTM.Data.Storages;
using ValteMex.Orion.Core.Models.Credentials;

namespace ValteMex.NTM.Client
{
    /// <summary>
    /// Asks for the map's SNMPv3 credentials that use DES56 privacy or MD5 authentication, which
    /// FIPS mode refuses, to be changed. OK stores the changed credentials in the map's discovery
    /// profile and credential tables; it is enabled once no such credential is left.
    /// </summary>
    public class CredentialsValidatorForm : Form
    {
        private readonly ConnectionProviderBase connectionProvider;
        private readonly JobProfile profile;
        private readonly FullTopologyJobConfiguration jobConfig;
        private readonly ListBox credentialsListBox = new ListBox { Dock = DockStyle.Left, Width = 160 };
        private readonly SnmpV3CredentialDetails details = new SnmpV3CredentialDetails { Dock = DockStyle.Fill };
        private readonly Button applyButton = new Button { Text = "Apply", AutoSize = true };
        private readonly Button okButton = new Button { Text = "OK", AutoSize = true };
        private readonly Button cancelButton = new Button { Text = "Cancel", AutoSize = true, DialogResult = DialogResult.Cancel };

        public CredentialsValidatorForm(ConnectionProviderBase connectionProvider)
        {
            this.connectionProvider = connectionProvider;
            var factory = new DirectDataAccessorsFactory();
            factory.Initialize(new DefaultStorage(connectionProvider));
            profile = factory.GetDataAccessor<IJobProfileDataAccessor>().GetProfiles()[0];
            jobConfig = Orion.Common.SerializationHelper.FromXmlString<FullTopologyJobConfiguration>(profile.SerializedJobConfig);

            Text = "Credentials not allowed in FIPS mode";
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(560, 340);
            Padding = new Padding(8);
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.Add(cancelButton);
            buttons.Controls.Add(okButton);
            buttons.Controls.Add(applyButton);
            Controls.Add(details);
            Controls.Add(credentialsListBox);
            Controls.Add(new Label { Dock = DockStyle.Top, Height = 36, Text = "These SNMPv3 credentials use DES56 privacy or MD5 authentication. Change them to open the map." });
            Controls.Add(buttons);
            CancelButton = cancelButton;

            credentialsListBox.DisplayMember = "Name";
            credentialsListBox.SelectedIndexChanged += (s, e) =>
            {
                if (credentialsListBox.SelectedItem != null)
                    details.ShowCredentialDetails((SnmpCredentialsV3)credentialsListBox.SelectedItem);
                applyButton.Enabled = credentialsListBox.SelectedItem != null;
            };
            applyButton.Click += ApplyButtonClick;
            okButton.Click += OkButtonClick;
            FillCredentials();
        }

        private static bool IsRefused(SnmpCredentialsV3 credential)
        {
            return credential.PrivacyType == SNMPv3PrivacyType.DES56 || credential.AuthenticationType == SNMPv3AuthType.MD5;
        }

        private void FillCredentials()
        {
            credentialsListBox.Items.Clear();
            foreach (var credential in jobConfig.DiscoveryPhaseConfiguration.ValidCredentials.OfType<SnmpCredentialsV3>().Where(IsRefused))
            {
                credentialsListBox.Items.Add(credential);
            }
            okButton.Enabled = credentialsListBox.Items.Count == 0;
            if (credentialsListBox.Items.Count > 0)
                credentialsListBox.SelectedIndex = 0;
            else
                details.Enable(false);
        }

        private void ApplyButtonClick(object sender, EventArgs e)
        {
            // The details control refuses MD5 and DES56 itself when FIPS restriction is on.
            var selected = credentialsListBox.SelectedItem as SnmpCredentialsV3;
            if (selected == null || !details.IsCredentialValid())
                return;
            var changed = (SnmpCredentialsV3)details.GetCredentialDetails();
            if (IsRefused(changed))
                return;
            var credentials = jobConfig.DiscoveryPhaseConfiguration.ValidCredentials;
            credentials[credentials.IndexOf(selected)] = changed;
            FillCredentials();
        }

        private void OkButtonClick(object sender, EventArgs e)
        {
            profile.SerializedJobConfig = Orion.Common.SerializationHelper.ToXmlString(jobConfig);
            var factory = new DirectDataAccessorsFactory();
            factory.Initialize(new DefaultStorage(connectionProvider));
            factory.GetDataAccessor<IJobProfileDataAccessor>().StoreProfiles(new List<JobProfile> { profile });

            var credentials = new List<Orion.Core.SharedCredentials.Credential>(jobConfig.DiscoveryPhaseConfiguration.ValidCredentials);
            credentials.AddRange(jobConfig.DiscoveryPhaseConfiguration.VIMConfiguration.SelectedCredentials);
            DiscoveryProfileHelper.SyncMapCredentials(credentials, connectionProvider);
            DialogResult = DialogResult.OK;
        }
    }
}
