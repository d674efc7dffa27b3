/*
 * Contract for a control that shows, clears, enables and validates the details of one credential,
 * and reads the edited credential back through GetCredentialDetails.
 */
using ValteMex.Orion.Core.SharedCredentials;

namespace ValteMex.NTM.Client.NetworkScan.Interfaces
{
    public interface ICredentialDetailsControl
    {
        void ShowCredentialDetails(Credential credentialDetails);       
        void SetHelpLink(string linkData);
        void Clear();
        Credential GetCredentialDetails();
        void Enable(bool enable);
        bool IsCredentialValid();
    }
}
