/*
 * Signals that a license's maintenance ended before the version being installed. It builds its
 * message from the license's display name and keeps the maintenance expiry date. Both values
 * survive binary serialization through the same two keys.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Licensing.Framework
{
    [Serializable]
    
    internal class MaintenanceExpiredException : ValteMexLicensingException
    {
        private string message;

        /// <summary>
        /// The override returns only this field, so any message held by the base exception is not
        /// shown.
        /// </summary>
        public override string Message
        {
            get { return this.message; }
        }

        public DateTime MaintenanceExpiration { get; set; }


        /// <summary>
        /// The license must not be null, since DisplayName and MaintenanceExpiration are read from
        /// it directly.
        /// </summary>
        public MaintenanceExpiredException(ILicense license)
        {
            this.message = string.Format("Your maintenance expired prior to the release of the version you are attempting to install {0}. To renew your maintenance or if you believe you are receiving this message erroneously, please contact Customer Support.", license.DisplayName);
            this.MaintenanceExpiration = license.MaintenanceExpiration;

            this.ErrorCode = ErrorCode.MaintenanceExpired;
        }

        protected MaintenanceExpiredException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            if (info != null)
            {
                // These keys must match the ones written in GetObjectData, or reading them fails.
                this.message = info.GetString("message");
                this.MaintenanceExpiration = info.GetDateTime("MaintenanceExpiration");
            }
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            if (info != null)
            {
                info.AddValue("message", this.message);
                info.AddValue("MaintenanceExpiration", this.MaintenanceExpiration);
            }
        }
    }
}
