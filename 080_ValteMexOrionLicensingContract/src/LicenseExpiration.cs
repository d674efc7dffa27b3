using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Licensing.Contract
{
    /// <summary>
    /// Each date comes with a separate day count. Nothing here keeps the two consistent.
    /// </summary>
    [DataContract(Name = "LicenseExpiration", Namespace = "http://schemas.valtemex.com/2016/Orion/Licensing")]
    public class LicenseExpiration
    {
        /// <summary>
        /// Expiration date of License.
        /// </summary>
        [DataMember]
        public DateTime License { get; set; }

        /// <summary>
        /// Number of days License valid.
        /// </summary>
        [DataMember]
        public int LicenseDays { get; set; }

        /// <summary>
        /// Expiration date of Maintenance.
        /// </summary>
        [DataMember]
        public DateTime Maintenance { get; set; }

        /// <summary>
        /// Number of days Maintenance valid.
        /// </summary>
        [DataMember]
        public int MaintenanceDays { get; set; }

        [DataMember]
        public bool IsExpired { get; set; }

        /// <summary>
        /// Uses the current culture when formatting the dates, so the text changes from machine to
        /// machine.
        /// </summary>
        public override string ToString()
        {
            return string.Format(
                "License: {0}, LicenseDays: {1}, Maintenance: {2}, MaintenanceDays: {3}, IsExpired: {4}",
                    this.License,
                    this.LicenseDays,
                    this.Maintenance,
                    this.MaintenanceDays,
                    this.IsExpired);
        }
    }
}
