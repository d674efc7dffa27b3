using System;
using System.Linq;
using ValteMex.Logging;

namespace ValteMex.Orion.Common.Blacklists
{
    public class WebUserSettingsBlacklist : IWebUserSettingsBlacklist
    {
        private readonly string[] blacklistedSettingNames = new[]
        {
            "NCM.NCMAccountRole",
            "IPAM.IPAMAccountRole",
            "SCM.SCMUserRole",
            "SCM.SCMAllowSetBaseline",
            "WPMRecordings.AllowRecordingsManagement",
            "SEUM.SEUMAllowAdmin",
            "EOC.EocCredentialsManagement",
            "EocAllowUseDefaultAccount",
            "EocSiteAccessDisabled",
            "EocSiteAccountID",
            "EocSiteAccountName"
        };

        private static readonly Log log = new Log();

        /// <summary>
        /// Checks whether a WebUserSettings setting's name is blacklisted, i.e. contains characters
        /// outside printable ASCII or is in the blacklist (case-insensitive).
        /// We check before write/read to WebUserSettings table.
        /// </summary>
        /// <param name="settingName">WebUserSettings setting's name</param>
        /// <returns>true if setting's name is NOT allowed</returns>
        public bool IsSettingBlacklisted(string settingName)
        {
            // Character check runs first, so a name that is both listed and malformed is rejected
            // once; matching ignores case, so "ncm.ncmaccountrole" is also blocked.
            if (ContainsDisallowedChars(settingName) || blacklistedSettingNames.Contains(settingName, StringComparer.OrdinalIgnoreCase))
            {
                // Logged as an error on every rejection, reads included, so repeated probing fills
                // the log.
                log.Error("The WebUserSettings setting name '" + settingName + "' is blacklisted.");
                return true;
            }

            return false;
        }

        private bool ContainsDisallowedChars(string settingName)
        {
            // A null name throws here before any lookup; an empty name has no characters and
            // passes this check.
            var chars = settingName.ToCharArray();

            int printableMinimum = 32;
            int printableMaximum = 126;

            foreach (var c in chars)
            {
                // Range 32..126 is printable ASCII; tabs, newlines, DEL and every non-ASCII
                // character, including accented letters, count as disallowed.
                if (c < printableMinimum || c > printableMaximum)
                    return true;
            }

            return false;
        }
    }
}
