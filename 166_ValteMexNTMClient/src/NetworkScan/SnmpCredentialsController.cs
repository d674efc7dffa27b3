/*
 * Manages SNMP v2 and v3 credentials for a network-scan credential step, using two lists. The
 * stored list is loaded once in the constructor from the shared credentials manager. The discovery
 * list is taken from the wizard's job configuration in InitializeSpecificData. The overrides here
 * supply the SNMP-specific steps: copying a credential by its concrete type, setting up the add
 * and edit forms, writing the discovery list back into a job in FillSpecificData, and deleting
 * stored entries from the shared manager by ID.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ValteMex.NTM.Data.Credentials;
using ValteMex.NTM.Data.DAL.Credentials;
using ValteMex.NTM.Client.NetworkScan.Controls;
using ValteMex.NTM.Client.NetworkScan.Data;
using ValteMex.NTM.Client.Properties;
using ValteMex.NTM.Discovery.Models;
using ValteMex.NTM.MapModel.DiscoveryNetwork;
using ValteMex.NTM.MapModel.Interface;
using ValteMex.Orion.Core.Models.Credentials;
using ValteMex.Orion.Core.SharedCredentials;

namespace ValteMex.NTM.Client.NetworkScan
{
    internal class SnmpCredentialsController : CredentialsControllerBase
    {
        public SnmpCredentialsController()
        {
            _storedCredentials = new List<UiStoredCredentialItem>();

            // The manager built here is kept in a field because deletion later goes through the
            // same instance.
            _sharedCredentialsManager = new CredentialsManagerBuilder().Build(new SharedCredsAccessorsFactory());

            // A stored credential is flagged as automatically used when its Description contains
            // the AutomaticallyUsedCredential marker text. A null or empty Description is treated
            // as not automatically used.
            _storedCredentials.AddRange(_sharedCredentialsManager
                .GetCredentialsList<SnmpCredentialsV2>()
                .Select(cred => new UiStoredCredentialItem
                {
                    CredentialName = cred.Name,
                    Item = CopyCredential(cred, false),
                    IsStoredCredential = true,
                    IsAutomaticallyUsed = !string.IsNullOrEmpty(cred.Description) && cred.Description.Contains(AutomaticallyUsedCredential)
                }).ToList());

            // The v3 entries are appended after the v2 entries, so the two types end up in one
            // list before sorting.
            _storedCredentials.AddRange(_sharedCredentialsManager
                .GetCredentialsList<SnmpCredentialsV3>()
                .Select(cred => new UiStoredCredentialItem
                {
                    CredentialName = cred.Name,
                    Item = CopyCredential(cred, false),
                    IsStoredCredential = true,
                    IsAutomaticallyUsed = !string.IsNullOrEmpty(cred.Description) && cred.Description.Contains(AutomaticallyUsedCredential)
                }).ToList());

            // The sort uses the default comparer of UiStoredCredentialItem, so the display order
            // depends on how that type compares. If it defines no comparison, List.Sort throws
            // InvalidOperationException.
            _storedCredentials.Sort();

            // The grid binds to this list through the BindingSource, so later edits and deletes
            // must act on the same _storedCredentials instance.
            StoredCredentialsSource = new BindingSource { DataSource = _storedCredentials };
        }

        protected override Credential CopySpecificCredential(Credential toCopy)
        {
            // The v2 check runs first, so any object that is an SnmpCredentialsV2 is copied as v2.
            // Only the listed properties are carried over into the new instance.
            if (toCopy is SnmpCredentialsV2)
            {
                var toCopyV2 = toCopy as SnmpCredentialsV2;
                return new SnmpCredentialsV2
                {
                    Description = toCopyV2.Description,
                    ID = toCopyV2.ID,
                    Name = toCopyV2.Name,
                    Community = toCopyV2.Community,
                    Order = toCopyV2.Order
                };
            }

            if (toCopy is SnmpCredentialsV3)
            {
                var toCopyV3 = toCopy as SnmpCredentialsV3;
                return new SnmpCredentialsV3
                {
                    PrivacyPassword = toCopyV3.PrivacyPassword,
                    AuthenticationPassword = toCopyV3.AuthenticationPassword,
                    PrivacyKeyIsPassword = toCopyV3.PrivacyKeyIsPassword,
                    AuthenticationKeyIsPassword = toCopyV3.AuthenticationKeyIsPassword,
                    ID = toCopyV3.ID,
                    Name = toCopyV3.Name,
                    Context = toCopyV3.Context,
                    UserName = toCopyV3.UserName,
                    AuthenticationType = toCopyV3.AuthenticationType,
                    PrivacyType = toCopyV3.PrivacyType,
                    Description = toCopyV3.Description,
                    Order = toCopyV3.Order
                };
            }

            // Credentials of any other type give null, so callers must handle a null copy.
            return null;
        }

        protected override void InitializeSpecificData(IInitDataForScene data)
        {
            // The null-conditional chain gives null when data is not a
            // DiscoverySettingsWizardAdapter, and ?? then turns that into an empty list. Only
            // items that are SnmpCredentials are taken, each wrapped as a non-stored UI item.
            _discoveryCredentials = (data as DiscoverySettingsWizardAdapter)?.JobConfiguration.ValidCredentials
                .OfType<SnmpCredentials>()
                .Select(cred => new UiDiscoveryCredentialItem
                {
                    CredentialName = cred.Name,
                    Item = CopyCredential(cred, true),
                    IsStoredCredential = false,
                })
                .ToList() ?? new List<UiDiscoveryCredentialItem>();

            RefreshDiscoveryCredentialsOrder();
        }

        protected override void InitializeAddCredentialForm(AddEditCredential addForm)
        {
            // A new credential always starts as a default SnmpCredentialsV2, and SaveNewCredential
            // is the callback that receives it.
            addForm.Initialize<SnmpCredentialDetails>(
                SaveNewCredential, 
                new UiCredentialItem
                {
                    Item = new SnmpCredentialsV2(),
                }, _linkData);
            addForm.Text = Resources.LSGUICODE_IB0_7;
        }

        protected override void InitializeEditCredentialForm(AddEditCredential editForm, int index, bool isStored)
        {
            editForm.Text = Resources.LSGUICODE_IB0_10;
            // isStored picks which list the index refers to. For example, index 2 with isStored
            // false is the third discovery credential. An index outside that list throws
            // ArgumentOutOfRangeException. The chosen item is kept in _currentItem for the save
            // step.
            _currentItem = !isStored ? _discoveryCredentials[index] : _storedCredentials[index];
            editForm.Initialize<SnmpCredentialDetails>(
                    SaveExistingCredential, 
                    _currentItem, 
                    _linkData);
        }

        /// <summary>
        /// Needs no SNMP-specific work before a credential is saved.
        /// </summary>
        protected override void OnCredentialSaving(UiCredentialItem credentialItem)
        {
        }

        protected override void FillSpecificData(NTMDiscoveryJobConfiguration discoveredSettings)
        {
            // ToList takes a snapshot first, because removing from ValidCredentials while
            // enumerating it would throw. Only v2 and v3 entries are removed; credentials of other
            // protocols stay.
            foreach (Credential credentialToDelete in discoveredSettings.ValidCredentials.Where(item => item is SnmpCredentialsV2 || item is SnmpCredentialsV3).ToList())
            {
                discoveredSettings.ValidCredentials.Remove(credentialToDelete);
            }

            // The job then holds exactly the current discovery list, in UI order, appended after
            // the remaining non-SNMP credentials.
            discoveredSettings.ValidCredentials.AddRange(_discoveryCredentials.Select(c => c.Item));
        }

        protected override void DeleteStoredCredential(Credential credential)
        {
            // A credential with no ID is ignored, since the manager deletes only by ID.
            if (credential.ID != null)
            {
                // The concrete type picks the generic argument, so the manager is asked to delete
                // from the matching v2 or v3 store.
                if (credential is SnmpCredentialsV2)
                {
                    _sharedCredentialsManager.DeleteCredential<SnmpCredentialsV2>(credential.ID.Value);
                }

                if (credential is SnmpCredentialsV3)
                {
                    _sharedCredentialsManager.DeleteCredential<SnmpCredentialsV3>(credential.ID.Value);
                }
            }
        }
    }
}
