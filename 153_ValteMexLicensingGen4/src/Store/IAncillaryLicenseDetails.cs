namespace ValteMex.Licensing.Gen4.Store
{
    using ValteMex.Licensing.Gen4.Models;

    /// <summary>
    /// Per-license state held in the ancillary store.
    /// </summary>
    public interface IAncillaryLicenseDetails
    {
        /// <summary>
        /// Null means the remaining days are not known. Zero is a real value.
        /// </summary>
        int? DaysRemaining { get; set;}

        /// <summary>
        /// This is used to force licenses into thinking they expired at a given date for states unknown to us.
        /// </summary>
        void ForceExprire();
    }
}
