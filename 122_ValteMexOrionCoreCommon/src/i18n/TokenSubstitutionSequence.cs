/*
 * Two-valued setting: DisallowDeferrals is 0 and is the default, and AllowDeferrals is 1.
 */
namespace ValteMex.Orion.Core.Common.i18n
{
    public enum TokenSubstitutionSequence { DisallowDeferrals, AllowDeferrals }
}
