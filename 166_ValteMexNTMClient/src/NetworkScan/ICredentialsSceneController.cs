/*
 * Contract for the controller behind a credentials scene. It keeps two binding sources, one for
 * stored credentials and one for discovery credentials. Most per-item operations take an index
 * plus an isStored flag that picks which list they act on. Callers initialize it from scene data,
 * fill it from a discovery job configuration, copy credentials between the two lists, swap entries
 * and read back the current credentials.
 */
using System.Windows.Forms;
using ValteMex.Orion.Core.SharedCredentials;
using ValteMex.NTM.MapModel.Interface;
using System.Collections.Generic;
using ValteMex.NTM.Discovery.Models;

namespace ValteMex.NTM.Client.NetworkScan
{

    public interface ICredentialsSceneController
    {
        Form ParentForm { get; set; }

        BindingSource StoredCredentialsSource { get; }
        BindingSource DiscoveryCredentialsSource { get; }

        void Initialize(IInitDataForScene data);
        void SetHelpLink(string linkData);

        void Swap(int indexA, int indexB);
        void HandleAddRequest();
        void HandleEditRequest(int index, bool isStored);
        void RemoveCredentialFromList(int index, bool isStored);
        List<Credential> GetCurrentCredentials();
        void FillData(NTMDiscoveryJobConfiguration discoveredSettings);
        void CopyCredentialsToStoreCredentials();
        void CopyCredentialsToDiscoveryCredentials();
        void InvertItemCheck(int index, bool isStored);
        void CheckAll(bool isChecked, bool isStored);
        bool IsSomeItemChecked(bool isStored);
    }
}
