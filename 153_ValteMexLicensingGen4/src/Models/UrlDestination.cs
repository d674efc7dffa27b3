
namespace ValteMex.Licensing.Gen4.Models
{
    /// <summary>
    /// Specifies the desination for the URI generated.
    /// </summary>   
    // ReSharper disable once InconsistentNaming
    public enum UrlDestination
    {
        /// <summary>
        /// The store's normal online URL, usually this is the customer portal's "manage my subscriptions".
        /// </summary>
        Renew,
        
        /// <summary>
        /// The store's applicable URI for upgrading. This is specific to the license type, edition and version present.
        /// This will relate to the true form of COUI on both sides, or deferral thereof.
        /// </summary>
        Upgrade,

        RenewalLink = Renew,
    }
}
