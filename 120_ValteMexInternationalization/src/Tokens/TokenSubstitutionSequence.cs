/*
 * Two modes for token substitution: disallowing deferrals or allowing them.
 */
namespace ValteMex.Internationalization.Tokens
{
	public enum TokenSubstitutionSequence
	{
		DisallowDeferrals,
		AllowDeferrals
	}
}
