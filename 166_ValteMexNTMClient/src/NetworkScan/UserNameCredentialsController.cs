/*
 * Lists, edits and saves username/password credentials for one of two sets, chosen once by the
 * constructor flag: VIM credentials kept in VIMConfiguration.SelectedCredentials, or general ones
 * kept in ValidCredentials. The constructor loads the matching shared stored credentials into a
 * bound list. InitializeSpecificData builds the discovery list from the job configuration.
 * FillSpecificData later writes that list back, replacing what the set held before. The add and
 * edit forms, and OnCredentialSaving, stamp each credential with the same flag, so items stay in
 * the set they were created for.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ValteMex.NTM.Client.NetworkScan.Controls;
using ValteMex.NTM.Client.NetworkScan.Data;
using ValteMex.NTM.Client.Properties;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.Credentials;
using ValteMex.NTM.Data.DAL.Credentials;
using ValteMex.NTM.Discovery.Models;
using ValteMex.NTM.MapModel.DiscoveryNetwork;
using ValteMex.NTM.MapModel.Interface;
using ValteMex.Orion.Core.SharedCredentials;
using ValteMex.Orion.Core.SharedCredentials.Credentials;

namespace ValteMex.NTM.Client.NetworkScan
{
	class UserNameCredentialsController : CredentialsControllerBase
	{
		/// <summary>
		/// True selects the VIM set; false selects plain UsernameCredentials in ValidCredentials.
		/// </summary>
		private readonly bool _isVimController;

		public UserNameCredentialsController(bool isVim)
		{
			_isVimController = isVim;
			_storedCredentials = new List<UiStoredCredentialItem>();
			_sharedCredentialsManager = new CredentialsManagerBuilder().Build(new SharedCredsAccessorsFactory());
			// Only stored credentials whose IsVimCredential equals the flag are listed. One counts
			// as automatically used only when its description contains the
			// AutomaticallyUsedCredential marker, so a null or empty description gives false.
			_storedCredentials
				.AddRange(_sharedCredentialsManager
						.GetCredentialsList<UsernameCredentials>()
						.Where(cred => cred.IsVimCredential == isVim)
						.Select(cred => new UiStoredCredentialItem
						{
							CredentialName = cred.Name,
							Item = CopyCredential(cred, false),
							IsStoredCredential = true,
							IsAutomaticallyUsed = !string.IsNullOrEmpty(cred.Description) && cred.Description.Contains(AutomaticallyUsedCredential)
						})
						.ToList());
			// Wrapping the list in a BindingSource lets controls bound to StoredCredentialsSource
			// show the loaded items.
			StoredCredentialsSource = new BindingSource()
			{
				DataSource = _storedCredentials
			};
		}

		protected override Credential CopySpecificCredential(Credential toCopy)
		{
			// Any credential that is not a UsernameCredentials gets null instead of a copy.
			var cred = toCopy as UsernameCredentials;
			if (cred != null)
			{
				return new UsernameCredentials
				{
					Password = cred.Password,
					ID = cred.ID,
					Username = cred.Username,
					Name = cred.Name,
					IsVimCredential = cred.IsVimCredential,
					Description = cred.Description
				};
			}
			return null;
		}

		protected override void InitializeSpecificData(IInitDataForScene data)
		{
			// When the data is not the wizard adapter, the discovery list starts empty rather than
			// null.
			var nScene = data as DiscoverySettingsWizardAdapter;
			_discoveryCredentials = nScene != null
				                        ? (_isVimController
					                           ? nScene.JobConfiguration.VIMConfiguration.SelectedCredentials.OfType<UsernameCredentials>()
						                             .Select(cred => new UiDiscoveryCredentialItem
						                             {
							                             CredentialName = cred.Name,
							                             Item = CopyCredential(cred, true),
							                             IsStoredCredential = false
						                             })
						                             .ToList()
					                           : nScene.JobConfiguration.ValidCredentials.OfType<UsernameCredentials>().Select(cred => new UiDiscoveryCredentialItem
					                           {
						                           CredentialName = cred.Name,
						                           Item = CopyCredential(cred, true),
						                           IsStoredCredential = false
					                           }).ToList()
				                          )
				                        : new List<UiDiscoveryCredentialItem>();
			// Runs after the list is rebuilt so the ordering applies to the new items.
			RefreshDiscoveryCredentialsOrder();
		}

		protected override void InitializeAddCredentialForm(AddEditCredential addForm)
		{
			addForm.Text = _isVimController ? Resources.LSGUICODE_IB0_14 : Resources.LSGUICODE_IB0_11;
			var addElement = new UiCredentialItem
			{
				Item = new UsernameCredentials
				{
					IsVimCredential = _isVimController
				}
			};
			// The new item already carries the controller's VIM flag before the user fills in any
			// details.
			addForm.Initialize<UserNameCredentialDetails>(SaveNewCredential, addElement, _linkData);
		}

		protected override void InitializeEditCredentialForm(AddEditCredential editForm, int index, bool isStored)
		{
			editForm.Text = _isVimController ? Resources.LSGUICODE_IB0_13 : Resources.LSGUICODE_IB0_12;
			// The index refers to the stored list or the discovery list depending on isStored; an
			// out-of-range index throws.
			this._currentItem = isStored ? this._storedCredentials[index] : this._discoveryCredentials[index];
			editForm.Initialize<UserNameCredentialDetails>(SaveExistingCredential, _currentItem, _linkData);
		}

		/// <summary>
		/// Resets the flag on save, so an edited credential cannot move into the other set.
		/// </summary>
		protected override void OnCredentialSaving(UiCredentialItem credentialItem)
		{
			((UsernameCredentials)credentialItem.Item).IsVimCredential = _isVimController;
		}

		protected override void FillSpecificData(NTMDiscoveryJobConfiguration discoveredSettings)
		{
			// The non-VIM branch removes only UsernameCredentials and leaves other credential
			// types in ValidCredentials. The VIM branch removes every selected credential. Copying
			// to a list first means removal does not change the collection being looped over.
			var receiveCredentials = !_isVimController
				                         ? discoveredSettings.ValidCredentials.Where(item => item is UsernameCredentials).ToList()
				                         : discoveredSettings.VIMConfiguration.SelectedCredentials.ToList();
			foreach (var cred in receiveCredentials)
			{
				if (_isVimController)
					discoveredSettings.VIMConfiguration.SelectedCredentials.Remove(cred);
				else
					discoveredSettings.ValidCredentials.Remove(cred);
			}
			// Appending the discovery items afterwards leaves the set equal to the current UI
			// list, in its order.
			if (_isVimController)
				discoveredSettings.VIMConfiguration.SelectedCredentials.AddRange(_discoveryCredentials.Select(c => c.Item));
			else
				discoveredSettings.ValidCredentials.AddRange(_discoveryCredentials.Select(c => c.Item));
		}


		protected override void DeleteStoredCredential(Credential credential)
		{
			// Credentials with no ID are skipped, as are non-username types, so nothing is deleted
			// for them.
			if (credential is UsernameCredentials && credential.ID.HasValue)
				_sharedCredentialsManager.DeleteCredential<UsernameCredentials>(credential.ID.Value);
		}
	}
}
