namespace ValteMex.Licensing.Gen4.Interfaces
{
    /// <summary>
    /// Interface for reactivating a license on the old hardware.
    /// </summary>
    public interface IRememberHardware
    {
        /// <summary>
        /// Implement this interface in the License class to get a chance to perform the hardware keying replacement.
        /// </summary>
        /// <returns>True if the hardware replacement successfully occured.</returns>
        bool RememberHardware(out bool changesMade);

        /// <summary>
        /// Implement this interface in the License class to get a chance to perform the hardware keying replacement.
        /// </summary>
        /// <param name="key">The key to rember. Since we support multiple keys, or multiple generate calls for keys, we suggest
        ///                   that you do not assume I'll only call once with a single value. You should do cleanup each time I'm
        ///                   around so that I won't hand you multiple keys at once and expect you to check them all here.</param>
        /// <returns>True if the hardware replacement successfully occured.</returns>
        bool RememberHardware(byte[] key, out bool changesMade);

        /// <summary>
        /// For licenses that record some kind of current status about remembered hardware, you should return TRUE iff your license has been
        /// so remembered. This function will be called early (before full validation) to determine whether to override or augment the normal
        /// node locking modes.
        /// Note that this is necessary as you will tyipcally be overriding or deactivating regular license features to prevent elevated access.
        /// </summary>
        /// <returns>True if the license has at least one hardware key remembered.</returns>
        bool IsHardwareRemembered();
    }
}
