using ValteMex.Licensing.Gen4.Interfaces;

namespace ValteMex.Licensing.Gen4.Models
{
    /// <summary>
    /// Outcome of loading one license from license file content.
    /// </summary>
    public class LoadLicenseResult
    {
        public enum State
        {
            NoError = 0,
            // other names the callers use for a license that loaded
            OK = NoError,
            Success = NoError,
            Loaded = NoError,
            Added = NoError,
            InvalidContent,
            InvalidSignature,
            InvalidNodeLock,
            GUIDchanged,
            LicenseHasBeenAlreadyActivated,
            StoreError
        }

        public State Status { get; set; }

        public ILicenseDetail Details { get; set; }
    }
}
