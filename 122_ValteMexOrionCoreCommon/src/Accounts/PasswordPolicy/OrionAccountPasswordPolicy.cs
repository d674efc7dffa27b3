/*
 * Reports whether password policy enforcement is on by reading a web setting at every access; it
 * is on only when the setting exists and equals exactly "True", compared case-sensitively.
 */
using ValteMex.Orion.Core.Common.Strings;

namespace ValteMex.Orion.Core.Common.Accounts.PasswordPolicy
{
    public class OrionAccountPasswordPolicy: IPasswordPolicy
    {
        public bool Enabled
        {
            get
            {
                string value;
                return WebSettingsDAL.TryGet("Accounts_IsPasswordPolicyEnforcementEnabled", out value) && value == "True";
            }
        }
    }
}
