/*
 * A stored credential row for the UI that shows its name with a check image when it is used
 * automatically, and sorts by name.
 */
#region using

using System;
using ValteMex.NTM.Client.Properties;

#endregion

namespace ValteMex.NTM.Client.NetworkScan.Data
{
    public class UiStoredCredentialItem : UiCredentialItem, IComparable
    {
        /// <summary>
        /// A new object is built on each read. Its image is null unless IsAutomaticallyUsed is
        /// true.
        /// </summary>
        public TextAndImage NameAsTextAndImage
        {
            get
            {
                return new TextAndImage
                {
                    Text = CredentialName,
                    Image = IsAutomaticallyUsed ? Resources.greenCheck : null
                };
            }
        }

        #region IComparable Members

        public int CompareTo(object? obj)
        {
            // Ordering uses string.CompareTo on CredentialName, which is culture-sensitive.
            return CredentialName.CompareTo(((UiStoredCredentialItem)obj!).CredentialName);
        }

        #endregion
    }
}
