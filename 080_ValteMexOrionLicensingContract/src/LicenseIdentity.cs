/*
 * Minimal serializable identity of a license: key, version, product and an optional amount to
 * activate, as used in activation and deactivation results.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Licensing.Contract
{
    [DataContract(Name = "LicenseIdentity", Namespace = "http://schemas.valtemex.com/2016/Orion/Licensing")]
    public class LicenseIdentity : ILicenseIdentity
    {
        [DataMember]
        public string LicenseKey { get; set; }

        [DataMember]
        public int LicenseVersion { get; set; }

        [DataMember]
        public string ProductName { get; set; }

        [DataMember]
        public int? AmountToActivate { get; set; }

        /// <summary>
        /// string.Format renders a null AmountToActivate as empty, e.g. "[Key: K, Version: 2,
        /// Product: P, AmountToActivate: ]".
        /// </summary>
        public override string ToString()
        {
            return string.Format(
                "[Key: {0}, Version: {1}, Product: {2}, AmountToActivate: {3}]", 
                LicenseKey, 
                LicenseVersion, 
                ProductName,
                AmountToActivate);
        }
    }
}
