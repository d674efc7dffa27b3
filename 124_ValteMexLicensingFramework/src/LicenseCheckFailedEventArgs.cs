using System;

namespace ValteMex.Licensing.Framework
{
    /// <summary>
    /// Encapsulates arguments for a failed license check.
    /// </summary>
    public class LicenseCheckFailedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseCheckFailedEventArgs"/> class.
        /// </summary>
        public LicenseCheckFailedEventArgs()
        {
        }
    }
}
