/*
 * Shared constant strings for the credential owner, report folders and categories, inventory flag
 * names, default community strings, a web browse template and a settings key, plus a computed
 * cache path.
 */
using System.IO;
using static System.Environment;

namespace ValteMex.Orion.Core.Common
{
    public static class CoreConstants
    {
        public const string CoreCredentialOwner = "Orion";

        public const string ReportDefaultFolder = "Default Folder";
        public const string ReportNoLimitationCategory = "No Limitation";

        public static readonly string NeedsInventoryFlag = "Core.NeedsInventory";
        public static readonly string NeedsInventoryFlagPluggable = "NeedsInventory";
        public static readonly string NeedsInventoryFlagPluggableV2 = "NeedsInventoryV2";

        public static readonly string PublicCommunityString = "public";
        public static readonly string PrivateCommunityString = "private";

        public static readonly string WebBrowseTemplate = "http://{{ HrefIPAddress }}"; 
        public static readonly string ApiNewAccountFillDefaultsOnLogin = "API_NewAccount_FillDefaultsOnLogin";

        /// <summary>
        /// Built once at type initialization under the machine-wide application data folder, so
        /// every user gets the same path.
        /// </summary>
        public static readonly string WebImageCachePath = Path.Combine(GetFolderPath(SpecialFolder.CommonApplicationData), "ValteMex\\WebImageCache");
    }
}
