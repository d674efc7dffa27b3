/*
 * Keeps two editable credential lists for a network scan, the credentials the scan will use and
 * the credentials kept in the shared credential store, and binds each list to the UI through a
 * BindingSource. Derived classes load the lists in InitializeSpecificData and open the add or edit
 * form. The form saves back through SaveNewCredential or SaveExistingCredential. Every save or
 * copy first checks for a name clash in the target list, then asks the user or reuses the earlier
 * answer to rename or overwrite, then writes stored items through ICredentialsManager. After each
 * change the list is re-sorted or renumbered and its binding refreshed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ValteMex.NTM.Client.NetworkScan.Data;
using ValteMex.Orion.Core.SharedCredentials;
using ValteMex.NTM.Discovery.Models;
using ValteMex.NTM.MapModel;
using ValteMex.NTM.MapModel.Interface;
using ValteMex.NTM.Data.Credentials;

namespace ValteMex.NTM.Client.NetworkScan
{
    public abstract class CredentialsControllerBase : ICredentialsSceneController
    {
        protected const string AutomaticallyUsedCredential = "AutomaticallyUsedCredential";
        protected string _linkData;

        /// <summary>
        /// Index of the row being edited in the list it came from, or -1 when no edit dialog is
        /// open; HandleEditRequest sets and clears it around the modal form.
        /// </summary>
        protected int _currentIndex = -1;

        /// <summary>
        /// The item as it was before the edit. SaveExistingCredential reads it without a null
        /// check, so it must be set while an edit dialog is open; HandleEditRequest only clears it.
        /// </summary>
        protected UiCredentialItem _currentItem;

        protected List<UiDiscoveryCredentialItem> _discoveryCredentials;
        protected List<UiStoredCredentialItem> _storedCredentials;

        protected ICredentialsManager _sharedCredentialsManager = null;

        /// <summary>
        /// Remembered answer to a name clash: null means ask with SameNameDialog, true means rename
        /// and false means overwrite. Each save or batch copy resets it to null, so one answer
        /// covers at most one batch.
        /// </summary>
        protected bool? _renameCredentials = null;

        protected abstract void InitializeSpecificData(IInitDataForScene data);
        protected abstract void OnCredentialSaving(UiCredentialItem credentialItem);
        protected abstract Credential CopySpecificCredential(Credential toCopy);
        protected abstract void FillSpecificData(NTMDiscoveryJobConfiguration discoveredSettings);
        protected abstract void InitializeAddCredentialForm(AddEditCredential addForm);
        protected abstract void InitializeEditCredentialForm(AddEditCredential editForm, int index, bool isStored);
        protected abstract void DeleteStoredCredential(Credential credential);

        public BindingSource DiscoveryCredentialsSource { get; protected set; }

        public BindingSource StoredCredentialsSource { get; protected set; }

        /// <summary>
        /// Passing true clears the copy's ID, so the copy is treated as a different credential from
        /// its source.
        /// </summary>
        protected Credential CopyCredential(Credential toCopy, bool setIdToNull)
        {
            var credential = CopySpecificCredential(toCopy);
            if (setIdToNull)
            {
                credential.SetIdToNull();
            }
            return credential;
        }

        /// <summary>
        /// Swaps two scan rows and renumbers only those two with 1-based Order values. Equal or
        /// out-of-range indices leave everything unchanged. ResetItem refreshes just the two
        /// affected rows rather than the whole binding.
        /// </summary>
        public void Swap(int indexA, int indexB)
        {
            if (indexA == indexB)
                return;

            if ((indexA < 0 || indexA >= _discoveryCredentials.Count) || (indexB < 0 || indexB >= _discoveryCredentials.Count))
                return;

            var item = _discoveryCredentials[indexA];
            _discoveryCredentials[indexA] = _discoveryCredentials[indexB];
            _discoveryCredentials[indexB] = item;

            _discoveryCredentials[indexA].Order = indexA + 1;
            _discoveryCredentials[indexB].Order = indexB + 1;

            DiscoveryCredentialsSource.ResetItem(indexA);
            DiscoveryCredentialsSource.ResetItem(indexB);
        }

        /// <summary>
        /// Searches the list the item is headed for (stored or scan) by exact name. It returns None
        /// when there is no clash. Retry means the item was renamed to a free name and its ID
        /// cleared so it becomes a new entry. OK means overwrite, and callers then copy the
        /// existing item's ID. Cancel means abort. Any other dialog result leaves the remembered
        /// choice unset.
        /// </summary>
        protected DialogResult CheckCredentialName(UiCredentialItem credentialItem, out UiCredentialItem existingItem)
        {
            if (credentialItem.IsStoredCredential)
            {
                existingItem = _storedCredentials.Find(ci => ci.CredentialName == credentialItem.CredentialName);
            }
            else
            {
                existingItem = _discoveryCredentials.Find(ci => ci.CredentialName == credentialItem.CredentialName);
            }

            var dialogResult = DialogResult.None;

            if (existingItem != null)
            {
                if (!_renameCredentials.HasValue)
                {
                    //ask
                    var renameForm = new SameNameDialog();
                    dialogResult = renameForm.ShowDialog();
                }
                else
                {
                    dialogResult = _renameCredentials.Value ? DialogResult.Retry : DialogResult.OK;
                }

                if (dialogResult == DialogResult.Retry)
                {
                    // Both the UI name and the credential's own name get the unique value, for
                    // example "Admin" becomes "Admin_1" if that is free.
                    credentialItem.CredentialName = credentialItem.Item.Name = credentialItem.IsStoredCredential ?
                        GetValidStoredCredentialName(credentialItem.CredentialName) :
                        GetValidDiscoveryCredentialName(credentialItem.CredentialName);

                    _renameCredentials = true;

                    credentialItem.Item.SetIdToNull();
                }

                if (dialogResult == DialogResult.OK)
                    _renameCredentials = false;
            }

            return dialogResult;
        }

        /// <summary>
        /// Appends _1, _2 and so on to the original name until no scan entry matches. If "Admin"
        /// and "Admin_1" exist, the result is "Admin_2". A name with no match comes back unchanged.
        /// </summary>
        protected string GetValidDiscoveryCredentialName(string credentialName)
        {
            var wantedItem = _discoveryCredentials.Find(ci => ci.CredentialName == credentialName);
            var index = 1;
            var newName = credentialName;
            while (wantedItem != null)
            {
                newName = string.Format("{0}_{1}", credentialName, index++);
                wantedItem = _discoveryCredentials.Find(ci => ci.CredentialName == newName);
            }
            return newName;
        }

        /// <summary>
        /// Same search as the scan version, run over the stored list.
        /// </summary>
        protected string GetValidStoredCredentialName(string credentialName)
        {
            var wantedItem = _storedCredentials.Find(ci => ci.CredentialName == credentialName);
            var index = 1;
            var newName = credentialName;
            while (wantedItem != null)
            {
                newName = string.Format("{0}_{1}", credentialName, index++);
                wantedItem = _storedCredentials.Find(ci => ci.CredentialName == newName);
            }
            return newName;
        }

        public Form ParentForm { get; set; }

        /// <summary>
        /// InitializeSpecificData runs first, so it must fill _discoveryCredentials before the
        /// binding source wraps it. StoredCredentialsSource is not created here, yet
        /// AcceptStoredCredentialsChanges dereferences it.
        /// </summary>
        public void Initialize(IInitDataForScene data)
        {
            InitializeSpecificData(data);
            DiscoveryCredentialsSource = new BindingSource();
            DiscoveryCredentialsSource.DataSource = _discoveryCredentials;
        }

        /// <summary>
        /// The form is modal. Any save it performs happens through SaveNewCredential before
        /// ShowDialog returns.
        /// </summary>
        public void HandleAddRequest()
        {
            var addCredentialsForm = new AddEditCredential();
            InitializeAddCredentialForm(addCredentialsForm);
            if (ParentForm != null)
            {
                addCredentialsForm.StartPosition = FormStartPosition.CenterParent;
                addCredentialsForm.ShowDialog(ParentForm);
            }
            else
            {
                addCredentialsForm.ShowDialog();
            }
        }

        /// <summary>
        /// Returns false only when the user cancels at the name clash. A new stored credential is
        /// written through the manager and then also appended to the scan list as a copy with no
        /// ID. That copy is renamed silently if its name is already used there, with no dialog.
        /// </summary>
        protected bool SaveNewCredential(UiCredentialItem credentialItem)
        {
            OnCredentialSaving(credentialItem);

            // A fresh save always asks again, instead of reusing an answer from an earlier batch.
            _renameCredentials = null;

            UiCredentialItem existingItem;
            var checkResult = CheckCredentialName(credentialItem, out existingItem);

            if (checkResult != DialogResult.Cancel)
            {
                if (credentialItem.IsStoredCredential)
                {
                    if (checkResult == DialogResult.OK)
                    {
                        // Overwrite keeps the existing entry's ID and its list position, so the
                        // stored record is replaced rather than duplicated.
                        credentialItem.Item.ID = existingItem.Item.ID;
                        var index = _storedCredentials.IndexOf(existingItem as UiStoredCredentialItem);
                        _storedCredentials[index] = credentialItem as UiStoredCredentialItem;
                    }
                    else
                    {
                        _storedCredentials.Add(credentialItem as UiStoredCredentialItem);
                    }

                    _sharedCredentialsManager.StoreCredentials(new List<Credential>() { credentialItem.Item });

                    AcceptStoredCredentialsChanges();

                    _discoveryCredentials.Add(
                        new UiDiscoveryCredentialItem()
                        {
                            CredentialName = GetValidDiscoveryCredentialName(credentialItem.CredentialName),
                            Item = CopyCredential(credentialItem.Item, true)
                        });
                    AcceptDiscoverryCredentialsChanges();
                }
                else
                {
                    if (checkResult == DialogResult.OK)
                    {
                        credentialItem.Item.ID = existingItem.Item.ID;
                        var index = _discoveryCredentials.IndexOf(existingItem as UiDiscoveryCredentialItem);
                        _discoveryCredentials[index] = credentialItem as UiDiscoveryCredentialItem;
                    }
                    else
                    {
                        _discoveryCredentials.Add(credentialItem as UiDiscoveryCredentialItem);
                    }
                    AcceptDiscoverryCredentialsChanges();
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// An index that is negative or past the end of the chosen list is ignored. After the modal
        /// form closes, the edit state is cleared whether or not anything was saved.
        /// </summary>
        public void HandleEditRequest(int index, bool isStored)
        {
            if (index < 0)
                return;

            if (isStored)
            {
                if (_storedCredentials.Count <= index)
                    return;
            }
            else
            {
                if (_discoveryCredentials.Count <= index)
                    return;
            }

            _currentIndex = index;
 
            var editCredentialForm = new AddEditCredential();
            InitializeEditCredentialForm(editCredentialForm, index, isStored);

            if (ParentForm != null)
            {
                editCredentialForm.StartPosition = FormStartPosition.CenterParent;
                editCredentialForm.ShowDialog(ParentForm);
            }
            else
            {
               editCredentialForm.ShowDialog();
            }

            _currentIndex = -1;
            _currentItem = null;
        }


        /// <summary>
        /// Handles an edit that may keep the item in place, move it between the stored and scan
        /// lists, or collide with another name. An unchanged name and list yields Ignore, skips the
        /// clash check and leaves existingItem null. Each branch ends by setting _currentIndex to
        /// the target slot, sometimes a placeholder appended for this purpose. The item is then
        /// written there.
        /// </summary>
        protected bool SaveExistingCredential(UiCredentialItem credentialItem)
        {
            OnCredentialSaving(credentialItem);
            UiCredentialItem existingItem = null;
            DialogResult checkResult;
            if ((_currentItem.CredentialName == credentialItem.CredentialName) && 
                (_currentItem.IsStoredCredential == credentialItem.IsStoredCredential))
            {
                checkResult = DialogResult.Ignore;
            }
            else
            {
                _renameCredentials = null;
                checkResult = CheckCredentialName(credentialItem, out existingItem);
            }

            if (checkResult != DialogResult.Cancel)
            {
                if (credentialItem.IsStoredCredential)
                {
                    if (existingItem != null)
                    {
                        if (checkResult == DialogResult.OK)
                        {
                            // Overwriting another stored entry with an edited stored item deletes
                            // the edited one first. That delete also removes its saved record when
                            // it has an ID. The target's index is looked up after the removal and
                            // re-sort.
                            if (_currentItem.IsStoredCredential)
                            {
                                RemoveCredentialFromList(_currentIndex, true);
                            }
                            credentialItem.Item.ID = existingItem.Item.ID;
                            _currentIndex = _storedCredentials.IndexOf(existingItem as UiStoredCredentialItem);
                        }
                        if (checkResult == DialogResult.Retry)
                        {
                            _storedCredentials.Add(new UiStoredCredentialItem());
                            _currentIndex = _storedCredentials.Count - 1;
                        }
                    }
                    else if (!_currentItem.IsStoredCredential)
                    {
                        _discoveryCredentials[_currentIndex] = new UiDiscoveryCredentialItem() { CredentialName = credentialItem.CredentialName, Item = CopyCredential(credentialItem.Item, true) };
                        AcceptDiscoverryCredentialsChanges();

                        _storedCredentials.Add(new UiStoredCredentialItem());
                        _currentIndex = _storedCredentials.Count - 1;
                    }


                    _storedCredentials[_currentIndex] = credentialItem as UiStoredCredentialItem;

                    _sharedCredentialsManager.StoreCredentials(new List<Credential>() { credentialItem.Item });
                    AcceptStoredCredentialsChanges();
                }
                else
                {
                    if (checkResult == DialogResult.OK)
                    {
                        // An edited scan entry is removed before the index of the overwritten target
                        // is found, because RemoveAt shifts later items.
                        if (!_currentItem.IsStoredCredential)
                        {
                            RemoveCredentialFromList(_currentIndex, false);
                        }
                        credentialItem.Item.ID = existingItem.Item.ID;
                        _currentIndex = _discoveryCredentials.IndexOf(existingItem as UiDiscoveryCredentialItem);
                    }
                    else if (_currentItem.IsStoredCredential)
                    {
                        _discoveryCredentials.Add(new UiDiscoveryCredentialItem());
                        _currentIndex = _discoveryCredentials.Count - 1;
                    }

                    _discoveryCredentials[_currentIndex] = credentialItem as UiDiscoveryCredentialItem;
                    AcceptDiscoverryCredentialsChanges();
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// For stored items, DeleteStoredCredential runs only when the credential has an ID. Items
        /// without one are just dropped from the list. Out-of-range indices do nothing.
        /// </summary>
        public void RemoveCredentialFromList(int index, bool isStored)
        {
            if (index < 0)
                return;

            if (isStored)
            {
                if (_storedCredentials.Count <= index)
                    return;
            }
            else
            {
                if (_discoveryCredentials.Count <= index)
                    return;
            }
            if (isStored)
            {
                var item = _storedCredentials[index];
                if (item.Item.ID.HasValue)
                {
                    DeleteStoredCredential(item.Item);
                }
                _storedCredentials.RemoveAt(index);
                AcceptStoredCredentialsChanges();
            }
            else
            {
                _discoveryCredentials.RemoveAt(index);
                AcceptDiscoverryCredentialsChanges();
            }
        }


        /// <summary>
        /// Returns the scan credentials in list order, which matches their Order numbers after any
        /// renumbering. The list is new, but it holds the same Credential objects.
        /// </summary>
        public List<Credential> GetCurrentCredentials()
        {
            return _discoveryCredentials.Select(cred => cred.Item).ToList();
        }

        public void FillData(NTMDiscoveryJobConfiguration discoveredSettings)
        {
            FillSpecificData(discoveredSettings);

            AcceptDiscoverryCredentialsChanges();
        }


        /// <summary>
        /// Copies every checked scan entry into the store, stopping at the first clash the user
        /// cancels. Entries copied before the cancel stay copied. Clearing the remembered choice
        /// once lets the first dialog answer apply to every later clash in the batch. The list is
        /// re-sorted and rebound once at the end.
        /// </summary>
        public void CopyCredentialsToStoreCredentials()
        {
            var creds = _discoveryCredentials.FindAll(c => c.IsChecked);

            _renameCredentials = null;
            foreach (var cred in creds)
            {
                if (!CopyCredentialToStoreCredentials(cred))
                {
                    break;
                }
            }
            AcceptStoredCredentialsChanges();
        }

        /// <summary>
        /// Same batch behaviour as the copy to the store, run from the stored list into the scan
        /// list. Nothing is written to the manager here.
        /// </summary>
        public void CopyCredentialsToDiscoveryCredentials()
        {
            var creds = _storedCredentials.FindAll(c => c.IsChecked);

            _renameCredentials = null;
            foreach (var cred in creds)
            {
                if (!CopyCredentialToDiscoveryCredentials(cred))
                {
                    break;
                }
            }
            AcceptDiscoverryCredentialsChanges();
        }

        /// <summary>
        /// The stored copy starts with no ID and an empty description and is not marked as
        /// automatically used. Only the overwrite case takes the ID of the entry it replaces. Each
        /// copied item is written to the manager immediately.
        /// </summary>
        protected bool CopyCredentialToStoreCredentials(UiDiscoveryCredentialItem itemToCopy)
        {
            var itemToInsert = new UiStoredCredentialItem()
            {
                CredentialName = itemToCopy.CredentialName,
                Item = CopyCredential(itemToCopy.Item, true),
                IsStoredCredential = true,
                IsAutomaticallyUsed = false
            };
            itemToInsert.Item.Description = string.Empty;

            UiCredentialItem existingItem;
            var checkResult = CheckCredentialName(itemToInsert, out existingItem);

            if (checkResult != DialogResult.Cancel)
            {
                if (checkResult == DialogResult.OK)
                {
                    itemToInsert.Item.ID = existingItem.Item.ID;
                    var index = _storedCredentials.IndexOf(existingItem as UiStoredCredentialItem);
                    _storedCredentials[index] = itemToInsert;
                }
                else
                {
                    _storedCredentials.Add(itemToInsert);
                }

                _sharedCredentialsManager.StoreCredentials(new List<Credential>() { itemToInsert.Item });

                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns false on cancel so the batch loop stops. The caller does the renumbering and
        /// rebinding.
        /// </summary>
        protected bool CopyCredentialToDiscoveryCredentials(UiStoredCredentialItem itemToCopy)
        {
            var copyToInsert = new UiDiscoveryCredentialItem
            {
                CredentialName = itemToCopy.CredentialName,
                Item = CopyCredential(itemToCopy.Item, true),
                IsStoredCredential = false,
                IsAutomaticallyUsed = false
            };

            UiCredentialItem existingItem;
            var checkResult = CheckCredentialName(copyToInsert, out existingItem);

            if (checkResult != DialogResult.Cancel)
            {
                if (checkResult == DialogResult.OK)
                {
                    copyToInsert.Item.ID = existingItem.Item.ID;
                    var index = _discoveryCredentials.IndexOf(existingItem as UiDiscoveryCredentialItem);
                    _discoveryCredentials[index] = copyToInsert;
                }
                else
                {
                    _discoveryCredentials.Add(copyToInsert);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Out-of-range indices are ignored. A valid toggle refreshes the whole list binding.
        /// </summary>
        public void InvertItemCheck(int index, bool isStored)
        {
            if (index < 0)
                return;

            if (isStored)
            {
                if (_storedCredentials.Count <= index)
                    return;

                _storedCredentials[index].IsChecked = !_storedCredentials[index].IsChecked;
                AcceptStoredCredentialsChanges();
            }
            else
            {
                if (_discoveryCredentials.Count <= index)
                    return;

                _discoveryCredentials[index].IsChecked = !_discoveryCredentials[index].IsChecked;
                AcceptDiscoverryCredentialsChanges();
            }
        }

        public void CheckAll(bool isChecked, bool isStored)
        {
            if (isStored)
            {
                foreach (var item in _storedCredentials)
                    item.IsChecked = isChecked;
                AcceptStoredCredentialsChanges();
            }
            else
            {
                foreach (var item in _discoveryCredentials)
                    item.IsChecked = isChecked;
                AcceptDiscoverryCredentialsChanges();
            }
        }


        /// <summary>
        /// Sort uses the items' default comparison, so positions can change. Indices taken before
        /// this call may point to different items afterwards.
        /// </summary>
        protected void AcceptStoredCredentialsChanges()
        {
            _storedCredentials.Sort();
            StoredCredentialsSource.ResetBindings(false);
        }

        /// <summary>
        /// Every scan list change is renumbered before the UI refresh, so displayed Order values
        /// always follow list position.
        /// </summary>
        protected void AcceptDiscoverryCredentialsChanges()
        {
            RefreshDiscoveryCredentialsOrder();
            DiscoveryCredentialsSource.ResetBindings(false);
        }

        /// <summary>
        /// Order is 1-based: three entries get 1, 2 and 3.
        /// </summary>
        protected void RefreshDiscoveryCredentialsOrder()
        {
            for (int i = 1; i <= _discoveryCredentials.Count; i++)
            {
                _discoveryCredentials[i - 1].Order = i;
            }
        }

        /// <summary>
        /// TrueForAll is true for an empty list, so an empty list reports that nothing is checked.
        /// </summary>
        public bool IsSomeItemChecked(bool isStored)
        {
            if (isStored)
            {
                return !_storedCredentials.TrueForAll(item => !item.IsChecked);
            }
            return !_discoveryCredentials.TrueForAll(item => !item.IsChecked);
        }

        /// <summary>
        /// Only stores the value; no method here reads it.
        /// </summary>
        public void SetHelpLink(string linkData)
        {
            _linkData = linkData;
        }
       
    }
}
