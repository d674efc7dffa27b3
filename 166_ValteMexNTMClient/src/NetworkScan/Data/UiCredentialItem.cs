using ValteMex.Orion.Core.SharedCredentials;

namespace ValteMex.NTM.Client.NetworkScan.Data
{
    /// <summary>
    /// A credential as the wizard's credential lists show it: the credential itself, its name,
    /// whether it is kept in the credential store or only in this discovery, and whether its row
    /// is checked.
    /// </summary>
    public class UiCredentialItem
    {
        public string CredentialName { get; set; }

        public Credential Item { get; set; }

        public bool IsStoredCredential { get; set; }

        /// <summary>A stored credential that every discovery tries without being chosen.</summary>
        public bool IsAutomaticallyUsed { get; set; }

        public bool IsChecked { get; set; }
    }

    /// <summary>A credential chosen for this discovery; Order is its one-based place in the list.</summary>
    public class UiDiscoveryCredentialItem : UiCredentialItem
    {
        public int Order { get; set; }
    }
}
